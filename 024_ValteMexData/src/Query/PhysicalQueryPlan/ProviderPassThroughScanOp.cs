/*
 * Sends a whole SWQL select statement to a data provider and yields its rows. When the current
 * PrefetchFilterManager holds filters for entities referenced by the statement's columns, the
 * statement is wrapped as a subquery aliased _PT and those filters, rewritten to point at its
 * columns, become the outer WHERE clause. Before each row is yielded, DateTime values in columns
 * traced to a UTC source are relabeled as Utc and other DateTime columns as Local, unless the
 * SwisProtocolVersion item is missing or parses below 2.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;

[assembly: InternalsVisibleTo("Orion.Data.Core.UnitTests")]
[assembly: InternalsVisibleTo("ValteMex.SWIS.Data.Query.Tests.Manual")]
[assembly: InternalsVisibleTo("InformationService.Tests")]
[assembly: InternalsVisibleTo("Swis.Tests")]

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class ProviderPassThroughScanOp : ScanOp
    {
        private readonly IDataProvider provider;

        internal ProviderPassThroughScanOp(SelectStatement selectStatement, IDataProvider provider, PropertyRef[] referencedProperties, IQueryStatisticsService statsService)
            : base(referencedProperties, statsService)
        {
            if (selectStatement == null)
                throw new ArgumentNullException(nameof(selectStatement));
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));

            this.SelectStatement = selectStatement;
            this.provider = provider;

        }

        internal SelectStatement SelectStatement { get; }

        /// <summary>
        /// An iterator, so the filter lookup below runs at the first MoveNext on the enumerating
        /// thread, which must have called PrefetchFilterManager.ThreadInit.
        /// </summary>
        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            var subQuery = this.SelectStatement;

            Stopwatch watch = Stopwatch.StartNew();
            // Collects the filter of each distinct entity owning a selected column and And-joins
            // them; null when no entity has one. For entities A and B with filters fa and fb the
            // result is fa And fb.
            var filter = subQuery.SelectClause.Columns.Select(c => c.PropertyRef.Parent).Distinct().Select(PrefetchFilterManager.Current.GetFilter).Select(prefetchFilter => prefetchFilter?.SwqlExpression).Where(prefetchFilter => prefetchFilter != null).Aggregate(null, (SwqlExpression expression1, SwqlExpression expression2) => CombineWithAnd(expression1, expression2));

            if (filter != null)
            {
                // The outer select repeats every inner column by its alias through _PT and keeps
                // its PropertyRef, so the columns keep their order and ToopleMetadata.Fields still
                // lines up.
                var innerSelect = new SelectClause(subQuery.SelectClause.Columns.Select(c => new ColumnExpression(new EntityExpression(new QualifiedName("_PT"), c.Alias, c.ResultType, state: null, propertyRef: c.PropertyRef), alias: c.Alias)));
                var innerSource = new SourceExpression(subQuery, "_PT");
                // The filters refer to properties through their entity aliases; AliasRemapper
                // rewrites each reference whose PropertyRef matches a selected column into that
                // column's _PT expression, leaving others unchanged.
                var where = new WhereClause(filter.Accept(new AliasRemapper(innerSelect)));
                subQuery = new SelectStatement(innerSelect, new FromClause(new[] { innerSource }), where);
            }

            var dateTimeKindChecker = new DateTimeKindChecker();
            // Keys are positions in the final select list and are used directly as row field
            // ordinals.
            var dateTimeKindMapper = dateTimeKindChecker.GetKindForDateTimeColumns(subQuery);
            int rows = 0;
            try
            {
                foreach (var row in this.provider.CreateRelation(subQuery, ToopleMetadata.Fields))
                {
                    rows++;
                    foreach (var kindmapper in dateTimeKindMapper)
                    {
                        if (row[kindmapper.Key] is DateTime dateTime)
                        {
                            // SpecifyKind only changes the Kind label, not the stored ticks;
                            // values that are not DateTime, such as DBNull, are left as they are.
                            row[kindmapper.Key] = DateTime.SpecifyKind(dateTime, kindmapper.Value);
                        }
                    }
                    yield return row;
                }
            }
            finally
            {
                watch.Stop();
                StatisticsService.LogToStatistics(String.Empty, watch.Elapsed, rows, QueryStatisticsType.ProviderPassthroughScanOp);
            }
        }

        /// <summary>
        /// Treats null as an absent operand; with the Aggregate seed of null, the first non-null
        /// filter is taken as is and later ones are And-joined to it.
        /// </summary>
        private static SwqlExpression CombineWithAnd(SwqlExpression expression1, SwqlExpression expression2)
        {
            return expression1 == null ? expression2 : expression2 == null ? expression1 : new BinaryExpression(SWQL.ExpressionKind.And, expression1, expression2, false, TypeInformation.Boolean);
        }

        private class AliasRemapper : ParseTreeDuplicator
        {
            /// <summary>
            /// Keyed by PropertyRef.Identity; if two selected columns share an identity, the later
            /// one wins.
            /// </summary>
            private readonly Dictionary<string, ColumnExpression> propertyRefToColumnMap = new Dictionary<string, ColumnExpression>();

            public AliasRemapper(SelectClause selectClause)
            {
                foreach (ColumnExpression columnExpression in selectClause.Columns)
                {
                    this.propertyRefToColumnMap[columnExpression.PropertyRef.Identity] = columnExpression;
                }
            }

            internal override SwqlExpression Visit(EntityExpression entityExpression)
            {
                return entityExpression.PropertyRef != null && this.propertyRefToColumnMap.TryGetValue(entityExpression.PropertyRef.Identity, out var columnExpression) ? columnExpression.Expression : entityExpression;
            }
        }

        private class DateTimeKindChecker
        {
            internal Dictionary<int, DateTimeKind> GetKindForDateTimeColumns(SelectStatement statement)
            {
                var dateTimeKindMapper = new Dictionary<int, DateTimeKind>();
                int swisProtocolVersion = -1;
                // A missing SwisProtocolVersion item or a parsed value below 2 leaves every
                // DateTime untouched; a value that does not parse as an integer does not stop the
                // mapping.
                if (!QueryExecutionContext.Current.Items.ContainsKey("SwisProtocolVersion"))
                {
                    return dateTimeKindMapper;
                }
                if (int.TryParse(QueryExecutionContext.Current.Items["SwisProtocolVersion"].ToString(), out swisProtocolVersion) && swisProtocolVersion < 2)
                {
                    return dateTimeKindMapper;
                }
                // Counts every column, not only DateTime ones, so the index stays equal to the
                // column position.
                int index = 0;
                foreach (var column in statement.SelectClause.Columns)
                {
                    if (column.ResultType == TypeInformation.DateTime)
                    {
                        // Every DateTime column gets an entry: Utc when its expression, or for a
                        // plain entity reference the column it comes from in a nested select, is
                        // traced to a UTC source, otherwise Local, the default both helpers set.
                        if (GetDateTimeKind(column, out DateTimeKind dateTimeKind))
                        {
                            dateTimeKindMapper.Add(index, dateTimeKind);
                        }
                        else
                        {
                            if (column.Expression.ExpressionKind == ExpressionKind.Entity)
                            {
                                string alias = column.Alias;
                                GetDateTimeKindFromSubQuery(statement, alias, out dateTimeKind);
                            }
                            dateTimeKindMapper.Add(index, dateTimeKind);
                        }
                    }
                    index += 1;
                }
                return dateTimeKindMapper;
            }

            private bool GetDateTimeKind(ColumnExpression columnExpression, out DateTimeKind dateTimeKind)
            {
                dateTimeKind = DateTimeKind.Local;
                DateTimeKindFinder datetimeKindFinder = new DateTimeKindFinder();
                var res = columnExpression.Expression.Accept(datetimeKindFinder);
                if (res)
                {
                    dateTimeKind = datetimeKindFinder.FoundDateTimeKind;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Follows a column by alias through nested selects: an entity reference whose source
            /// is a subquery continues with the subquery column named by its member, until a column
            /// is traced to Utc or the source is not a select.
            /// </summary>
            private bool GetDateTimeKindFromSubQuery(SelectStatement statement, string columnAlias, out DateTimeKind dateTimeKind)
            {
                dateTimeKind = DateTimeKind.Local;
                ColumnExpression columnExpression;
                statement.SelectClause.GetItemWithAlias(columnAlias, out columnExpression);
                if (columnExpression.Expression.ExpressionKind == ExpressionKind.Entity)
                {
                    EntityExpression entityExpression = (EntityExpression)columnExpression.Expression;
                    SourceExpression source = statement.FromClause.GetSourceForAlias(entityExpression.Entity);
                    if (source.Expression.ExpressionKind == ExpressionKind.Select)
                    {
                        columnAlias = entityExpression.Member;
                        ColumnExpression subColumnExpression = null;
                        ((SelectStatement)source.Expression).SelectClause.GetItemWithAlias(columnAlias, out subColumnExpression);
                        if (!GetDateTimeKind(subColumnExpression, out dateTimeKind))
                            return GetDateTimeKindFromSubQuery((SelectStatement)source.Expression, columnAlias, out dateTimeKind);
                    }
                    else
                    {
                        return GetDateTimeKind(columnExpression, out dateTimeKind);
                    }
                }
                else
                {
                    return GetDateTimeKind(columnExpression, out dateTimeKind);
                }
                return false;
            }

            /// <summary>
            /// Sets FoundDateTimeKind to Utc and reports true for a property marked IsUtc,
            /// arithmetic with such an operand on either side, a DateTime-typed aggregate over one,
            /// or a call to ToUtc, ToUtcFromServerLocal or GetUtcDate, matched ignoring case.
            /// </summary>
            private class DateTimeKindFinder : DefaultSwqlExpressionVisitorOfT<bool>
            {
                public DateTimeKind FoundDateTimeKind { get; private set; }

                internal override bool Visit(EntityExpression entity)
                {
                    var propertyRef = entity.PropertyRef;
                    if (propertyRef.Property != null)
                    {
                        if (propertyRef.Property.IsUtc)
                        {
                            FoundDateTimeKind = DateTimeKind.Utc;
                            return true;
                        }
                    }
                    return false;
                }

                internal override bool Visit(BinaryExpression binary)
                {
                    switch (binary.ExpressionKind)
                    {
                        case ExpressionKind.Plus:
                        case ExpressionKind.Minus:
                        case ExpressionKind.Multiply:
                        case ExpressionKind.Divide:
                            {
                                return binary.Left.Accept(this) || binary.Right.Accept(this);
                            }
                    }
                    return false;
                }

                internal override bool Visit(AggregateExpression aggregateExpression)
                {
                    // A DateTime result is required, so an aggregate such as a count over a UTC
                    // column is not marked Utc.
                    return aggregateExpression.ResultType == TypeInformation.DateTime && aggregateExpression.Arguments.Accept(this);
                }

                internal override bool Visit(FunctionCallExpression function)
                {
                    var functionName = function.FunctionName;
                    if (functionName.Equals("ToUtc", StringComparison.OrdinalIgnoreCase) || functionName.Equals("ToUtcFromServerLocal", StringComparison.OrdinalIgnoreCase) || functionName.Equals("GetUtcDate", StringComparison.OrdinalIgnoreCase))
                    {
                        FoundDateTimeKind = DateTimeKind.Utc;
                        return true;
                    }
                    return false;
                }
            }
        }
    }
}
