/*
 * Evaluates an ordering, equality or IN/NOT IN test between two expressions and returns a Boolean.
 * Both sides are converted to a compatible type computed once from the operand types, and that
 * type's comparer decides order and equality. When the right side is a list of scalar expressions,
 * the constructor evaluates it into a hash set once, so each row needs only a lookup. Otherwise
 * the list items or a parameter array are evaluated per row. Dates are normalised to UTC before
 * ordinary comparisons, and DBNull on either side makes the result false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Utility;


namespace ValteMex.Data.Query.Expressions
{
    internal class ComparisonExpression : BinaryExpression, IComparisonExpression
    {
        private readonly ComparisonKind comparison;
        /// <summary>
        /// ToString indexes this array with (int)comparison, so its order must line up with
        /// ComparisonKind's numeric values.
        /// </summary>
        private static readonly string[] symbols = new[] { "<", "!<", "<=", "=", "!=", ">=", ">", "!>", " IN ", " NOT IN " };
        /// <summary>
        /// Null unless the right side is an all-scalar list; it holds that list's non-DBNull items,
        /// converted and compared with the compatible type's equality comparer.
        /// </summary>
        private readonly HashSet<object> cachedValues;
        /// <summary>
        /// Records that the constant list held a DBNull, which makes NOT IN false for values not
        /// found in the set.
        /// </summary>
        private readonly bool cachedValuesHasDBNull;
        private readonly TypeInformation compatibleType;
        private readonly IComparer comparer;

        static bool AreAllExpressionsScalar(ExpressionListExpression expressionList)
        {
            // Scalar items need no tuple, which is why the constructor can evaluate them with a
            // null tuple.
            return !expressionList.Expressions.Any(expr => (expr.ExpressionType != ExpressionType.Scalar));
        }


        public ComparisonExpression(ComparisonKind comparison, Expression lhs, Expression rhs)
            : base(ExpressionType.Comparison, lhs, rhs, TypeInformation.Boolean)
        {
            this.comparison = comparison;
            // An IN list carries the common type of its items, so both sides meet on one type.
            this.compatibleType = TypeHelper.GetCompatibleType(lhs.Type, rhs.Type);
            this.comparer = TypeHelper.GetTypeComparer(this.compatibleType);

            // A list of constants is converted once here instead of on every row.
            var list = rhs as ExpressionListExpression;
            if (list != null && AreAllExpressionsScalar(list))
            {
                this.cachedValues = new HashSet<object>(TypeHelper.GetTypeEqualityComparer(this.compatibleType));
                foreach (var value in GetValues(list, null))
                {
                    if (value == DBNull.Value)
                        this.cachedValuesHasDBNull = true;
                    else
                        this.cachedValues.Add(TypeHelper.ChangeType(value, this.compatibleType));
                }
            }
        }

        public ComparisonKind Operator
        {
            get { return this.comparison; }
        }

        public override object Evaluate(IToople tuple)
        {
            var lhsValue = this.lhs.Evaluate(tuple);
            var rhsValue = this.rhs.Evaluate(tuple);

            // Any DBNull operand yields false, even for NotEqual and NotIn.
            if (lhsValue == DBNull.Value || rhsValue == DBNull.Value)
            {
                return false;
            }

            var hasDbNullValue = false;

            // Conversion is skipped when the left side already has the compatible type.
            var changedLhsValue = lhs.Type == this.compatibleType ? lhsValue : TypeHelper.ChangeType(lhsValue, compatibleType);
            
            if (this.comparison == ComparisonKind.In || this.comparison == ComparisonKind.NotIn)
            {
                var containsValue = false;

                if (cachedValues != null)
                {
                    // The set's comparer expects the left value in the compatible type, which the
                    // conversion above ensures.
                    containsValue = this.cachedValues.Contains(changedLhsValue);
                    hasDbNullValue = cachedValuesHasDBNull;
                }
                else
                {
                    var listExpression = rhs as ExpressionListExpression;
                    var paramExpression = rhs as ParameterExpression;
                    IEnumerable<object> values;

                    if (listExpression != null)
                    {
                        values = GetValues(listExpression, tuple);
                    }
                    else if (paramExpression != null)
                    {
                        values = GetValues(paramExpression, tuple);
                    }
                    else
                    {
                        throw new QueryExecutionException("Unexpected right-hand side type for IN expression: " + rhs.GetType());
                    }

                    // Any stops at the first match, and a DBNull item sets hasDbNullValue while
                    // counting as a non-match; a DBNull after a match goes unrecorded, but NOT IN
                    // is already false then.
                    containsValue = values.Any(value => value == DBNull.Value ? (hasDbNullValue = true) == false : comparer.Compare(changedLhsValue, TypeHelper.ChangeType(value, compatibleType)) == 0);
                }

                // e.g. 5 NOT IN (1, NULL) is false because the null item could match, while 5 NOT
                // IN (1, 2) is true.
                return this.comparison == ComparisonKind.In ? containsValue : ((containsValue == false) && (hasDbNullValue == false));
            }

            int cmp;

            var changedRhsValue = rhs.Type == this.compatibleType ? rhsValue : TypeHelper.ChangeType(rhsValue, compatibleType);

            // Comparing both dates in UTC makes a local value and a UTC value for the same instant
            // compare as equal.
            if (compatibleType == TypeInformation.DateTime)
            {
                changedLhsValue = NormalizeForComparison((DateTime)changedLhsValue);
                changedRhsValue = NormalizeForComparison((DateTime)changedRhsValue);
            }

            cmp = comparer.Compare(changedLhsValue, changedRhsValue);

            switch (this.comparison)
            {
                case ComparisonKind.Equal:
                case ComparisonKind.In:
                    return cmp == 0;
                case ComparisonKind.Greater:
                    return cmp > 0;
                // NotLower means "not less than", so it shares >= with GreaterOrEqual; NotGreater
                // likewise shares <= with LowerOrEqual.
                case ComparisonKind.NotLower:
                case ComparisonKind.GreaterOrEqual:
                    return cmp >= 0;
                case ComparisonKind.Lower:
                    return cmp < 0;
                case ComparisonKind.NotGreater:
                case ComparisonKind.LowerOrEqual:
                    return cmp <= 0;
                case ComparisonKind.NotEqual:
                case ComparisonKind.NotIn:
                    return cmp != 0;
                default:
                    throw new InvalidOperationException("unsupported comparison");
            }
        }

        IEnumerable<object> GetValues(IParameterExpression parameterExpression, IToople tuple)
        {
            var timeList = parameterExpression.Evaluate(tuple) as IEnumerable;
            if (timeList == null)
            {
                throw new QueryExecutionException(string.Format("Parameter {0} must contain an array to be used with an IN expression", parameterExpression.Name));
            }
            else
            {
                // Items are converted lazily as Any pulls them, so items after the first match are
                // never converted.
                return timeList.Cast<object>().Select(v => TypeHelper.ChangeType(v, compatibleType));
            }
        }

        static IEnumerable<object> GetValues(ExpressionListExpression expressionList, IToople tuple)
        {
            // Also lazy; the constructor passes a null tuple, which scalar items ignore.
            return expressionList.Expressions.Select(expr => expr.Evaluate(tuple));
        }

        // If either value is unspecified, assume that it is UTC.
        static DateTime NormalizeForComparison(DateTime dateTime)
        {
            // e.g. an unspecified 10:00 stays 10:00 UTC, while other kinds are converted using the
            // query context's local time zone.
            return dateTime.Kind == DateTimeKind.Unspecified ? new DateTime(dateTime.Ticks, DateTimeKind.Utc)
                : dateTime.ToUniversalTime(QueryExecutionContext.Current.LocalTimeZone);
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", this.lhs.ToString(), symbols[(int)this.comparison], this.rhs.ToString());
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
