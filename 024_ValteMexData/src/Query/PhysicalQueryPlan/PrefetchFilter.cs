/*
 * Derives extra filters for the input still to be scanned from rows of the other input that were
 * already fetched, where fields before outputTupleRhsFieldIndex in the output tuple come from the
 * left input and the rest from the right. Build walks the condition through And nodes, and each
 * column-to-column comparison across the two inputs becomes an upper bound, lower bound, IN list
 * or not-equal test built from the prefetched values. Each filter is built both as a query
 * expression and as an SWQL tree, and filters are And-joined per entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using BinaryExpression = ValteMex.Data.SWQL.AST.BinaryExpression;
using ColumnExpression = ValteMex.Data.Query.Expressions.ColumnExpression;
using ExpressionListExpression = ValteMex.Data.SWQL.AST.ExpressionListExpression;
using SelectStatement = ValteMex.Data.SWQL.AST.SelectStatement;
using ComparisonExpression = ValteMex.Data.Query.Expressions.ComparisonExpression;
using InvalidOperationException = System.InvalidOperationException;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;
using TypeHelper = ValteMex.Data.Utility.TypeHelper;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    /// <summary>
    /// Holds one entity's filter in two parallel forms, always extended together with And by
    /// AppendFilter and PrefetchFilterManager.AddFilters.
    /// </summary>
    internal class PrefetchFilter
    {
        public Expression QueryExpression { get; internal set; }
        public SwqlExpression SwqlExpression { get; internal set; }
    }

    internal class PrefetchFilterBuilder
    {
        /// <summary>
        /// Keyed by the entity owning each scanned property; one Build call fills it.
        /// </summary>
        private readonly Dictionary<IEntityReference, PrefetchFilter> filters =
            new Dictionary<IEntityReference, PrefetchFilter>();

        private readonly IToople outputTuple;
        private readonly int outputTupleRhsFieldIndex;
        /// <summary>
        /// True when the right input is the prefetched one; decides which column supplies values
        /// and whether ordinals are shifted.
        /// </summary>
        private readonly bool rhsPrefetched;
        private readonly IEnumerable<IToople> prefetchedTuples;

        private PrefetchFilterBuilder(IToople outputTuple, int outputTupleRhsFieldIndex, bool rhsPrefetched,
            IEnumerable<IToople> prefetchedTuples)
        {
            this.outputTuple = outputTuple;
            this.outputTupleRhsFieldIndex = outputTupleRhsFieldIndex;
            this.rhsPrefetched = rhsPrefetched;
            this.prefetchedTuples = prefetchedTuples;
        }

        /// <summary>
        /// Returns null rather than an empty dictionary when the prefetched count exceeds
        /// MaximumPrefetchTupleCount, so no values are collected; AddFilters ignores null.
        /// </summary>
        public static Dictionary<IEntityReference, PrefetchFilter> Build(Expression condition, IToople outputTuple,
            int outputTupleRhsFieldIndex, bool rhsPrefetched, long prefetchedTupleCount,
            IEnumerable<IToople> prefetchedTuples)
        {
            if (prefetchedTupleCount > QueryEngineSettings.Instance.MaximumPrefetchTupleCount)
                return null;

            PrefetchFilterBuilder builder = new PrefetchFilterBuilder(outputTuple, outputTupleRhsFieldIndex,
                rhsPrefetched, prefetchedTuples);
            builder.Build(condition);
            return builder.filters;
        }

        /// <summary>
        /// Each And operand must hold by itself, so a filter derived from either is valid for the
        /// whole condition; any other connector or node adds nothing.
        /// </summary>
        private void Build(Expression expression)
        {
            switch (expression)
            {
                case ComparisonExpression cmp:
                {
                    if (!(cmp.LeftOperand is ColumnExpression columnExpr1))
                        return;
                    if (!(cmp.RightOperand is ColumnExpression columnExpr2))
                        return;

                    int ordinal1 = this.outputTuple.GetOrdinal(columnExpr1.PropertyRef.Identity);
                    int ordinal2 = this.outputTuple.GetOrdinal(columnExpr2.PropertyRef.Identity);

                    // True only when the columns lie on opposite sides of the index. With index 3:
                    // ordinals 1 and 4 give true == true, 4 and 1 give false == false, and 1 and 2
                    // give true == false, so a comparison inside one input is skipped.
                    if ((ordinal1 < this.outputTupleRhsFieldIndex) == (this.outputTupleRhsFieldIndex <= ordinal2))
                    {
                        // Takes values from whichever column is on the prefetched side and scans
                        // the other. With index 3, rhsPrefetched true and ordinals 1 and 4, column
                        // 1 is scanned against values at 4; otherwise the operands swap and
                        // ForOperandsSwitched keeps the scanned column on the left.
                        if (this.rhsPrefetched == (this.outputTupleRhsFieldIndex <= ordinal2))
                            this.AppendFilter(columnExpr1.PropertyRef, cmp.Operator, ordinal2);
                        else
                            this.AppendFilter(columnExpr2.PropertyRef, cmp.Operator.ForOperandsSwitched(), ordinal1);
                    }

                    break;
                }
                case LogicalExpression logExp when logExp.Connector == LogicalConnector.And:
                    Build(logExp.LeftOperand);
                    Build(logExp.RightOperand);
                    break;
                default:
                    return;
            }
        }

        private void AppendFilter(IPropertyReference toBeScanned, ComparisonKind comparison, int prefetchedOutputOrdinal)
        {
            // Output ordinal 4 with index 3 becomes prefetched field 1; left-side ordinals already
            // match.
            if (this.rhsPrefetched)
                prefetchedOutputOrdinal -= this.outputTupleRhsFieldIndex;

            // Lazy and re-run by each use; DBNull values are dropped so a null never becomes a
            // bound or list item.
            IEnumerable<object> filterValues = this.prefetchedTuples.Select(t => t[prefetchedOutputOrdinal])
                .Where(v => !DBNull.Value.Equals(v));

            Expression filterExpr;
            SwqlExpression prefetchFilterSwqlExpr;
            switch (comparison)
            {
                case ComparisonKind.NotGreater:
                case ComparisonKind.Lower:
                case ComparisonKind.LowerOrEqual:
                {
                    // A scanned value below some prefetched value is below the largest one, so
                    // only the maximum is needed: values 5, 9, 2 give x < 9 for Lower. With no
                    // non-null values the bound is null, emitted as DBNull and NULL.
                    object maxValue = filterValues.Aggregate((object) null,
                        (acc, value) => acc == null || Comparer<object>.Default.Compare(value, acc) > 0 ? value : acc);
                    filterExpr = new ComparisonExpression(
                        comparison,
                        new ColumnExpression(toBeScanned, toBeScanned.Type),
                        ScalarExpression.CreateFrom(maxValue ?? DBNull.Value, toBeScanned.Type));
                    prefetchFilterSwqlExpr = new BinaryExpression(
                        comparison.ToSwqlBinaryExpressionKind(),
                        MakeSwqlEntityExpression(toBeScanned),
                        MakeSwqlConstantExpression(maxValue, toBeScanned.Type));
                    break;
                }
                case ComparisonKind.Equal:
                {
                    // Values 3, 3, 7 give IN (3, 7); an empty set becomes a single DBNull item so
                    // the list is never empty.
                    object[] values = filterValues.Distinct().ToArray();
                    filterExpr = new ComparisonExpression(ComparisonKind.In,
                        new ColumnExpression(toBeScanned, toBeScanned.Type),
                        new ValteMex.Data.Query.Expressions.ExpressionListExpression(values
                            .DefaultIfEmpty(DBNull.Value)
                            .Select(v => ScalarExpression.CreateFrom(v, toBeScanned.Type)),
                            toBeScanned.Type));
                    prefetchFilterSwqlExpr = new BinaryExpression(
                        ExpressionKind.In,
                        MakeSwqlEntityExpression(toBeScanned),
                        new ExpressionListExpression(
                            values
                                .DefaultIfEmpty(DBNull.Value)
                                .Select(v => MakeSwqlConstantExpression(v, toBeScanned.Type))));
                    break;
                }
                case ComparisonKind.NotEqual:
                {
                    object valueToCompareTo = null;
                    // Exact only when all prefetched values agree: 4, 4, 4 gives x <> 4, while 4,
                    // 5 returns here with no filter, since every x differs from 4 or from 5.
                    foreach (object value in filterValues)
                    {
                        if (valueToCompareTo == null)
                            valueToCompareTo = value;
                        else if (!EqualityComparer<object>.Default.Equals(value, valueToCompareTo))
                            return;
                    }

                    filterExpr = new ComparisonExpression(ComparisonKind.NotEqual,
                        new ColumnExpression(toBeScanned, toBeScanned.Type),
                        ScalarExpression.CreateFrom(valueToCompareTo, toBeScanned.Type));
                    prefetchFilterSwqlExpr = new BinaryExpression(
                        ExpressionKind.NotEqual,
                        MakeSwqlEntityExpression(toBeScanned),
                        MakeSwqlConstantExpression(valueToCompareTo, toBeScanned.Type));
                    break;
                }
                case ComparisonKind.NotLower:
                case ComparisonKind.GreaterOrEqual:
                case ComparisonKind.Greater:
                {
                    // Mirror of the upper bound: values 5, 9, 2 give x > 2 for Greater.
                    object minValue = filterValues.Aggregate((object) null,
                        (acc, value) => acc == null || Comparer<object>.Default.Compare(value, acc) < 0 ? value : acc);
                    filterExpr = new ComparisonExpression(
                        comparison,
                        new ColumnExpression(toBeScanned, toBeScanned.Type),
                        ScalarExpression.CreateFrom(minValue ?? DBNull.Value, toBeScanned.Type));
                    prefetchFilterSwqlExpr = new BinaryExpression(
                        comparison.ToSwqlBinaryExpressionKind(),
                        MakeSwqlEntityExpression(toBeScanned),
                        MakeSwqlConstantExpression(minValue, toBeScanned.Type));
                    break;
                }
                default:
                    throw new InvalidOperationException(string.Format("Operator '{0}' not expected in the context.",
                        comparison));
            }

            // Comparisons on the same entity are And-joined in the order the condition was walked.
            IEntityReference entityRef = toBeScanned.Parent;
            if (!this.filters.TryGetValue(entityRef, out PrefetchFilter prefetchFilter))
                this.filters[entityRef] = prefetchFilter = new PrefetchFilter();
            prefetchFilter.QueryExpression = prefetchFilter.QueryExpression != null
                ? new LogicalExpression(LogicalConnector.And, prefetchFilter.QueryExpression, filterExpr)
                : filterExpr;
            prefetchFilter.SwqlExpression = prefetchFilter.SwqlExpression != null
                ? new BinaryExpression(ExpressionKind.And, prefetchFilter.SwqlExpression, prefetchFilterSwqlExpr)
                : prefetchFilterSwqlExpr;
        }

        /// <summary>
        /// Uses the property's Alias or, when null, its OutputName; the cast requires a PropertyRef
        /// instance.
        /// </summary>
        private static EntityExpression MakeSwqlEntityExpression(IPropertyReference propertyRef)
        {
            return new EntityExpression(new QualifiedName(propertyRef.Parent.Alias),
                propertyRef.Alias ?? propertyRef.OutputName, propertyRef.Type, null, (PropertyRef) propertyRef);
        }

        /// <summary>
        /// Null and DBNull become the literal NULL typed as NullType; the value type follows the
        /// possibly replaced type.
        /// </summary>
        private static ConstantExpression MakeSwqlConstantExpression(object value, TypeInformation type)
        {
            string stringValue;
            if (value == null || DBNull.Value.Equals(value))
            {
                stringValue = "NULL";
                type = TypeInformation.NullType;
            }
            else
                stringValue = TypeHelper.ChangeType<string>(value);

            return new ConstantExpression(TypeHelper.GetValueType(type), stringValue, type);
        }
    }
}
