/*
 * Builds a text query from report settings (fields, sorts, filter, time frame, summarization and
 * an entities limit), runs it through the subclass's Query(IQueryResult) and wraps the result in a
 * ReportDataTable. CreateQuery fills one ParseContext, which is both the text builder and the
 * returned query result with its parameters. GenerateQuery writes SELECT, FROM, joins, WHERE,
 * GROUP BY and ORDER BY, using ParseProjection for each column and the recursive ParseQuery for
 * filter trees. When the projection or filter uses more than one statistics entity, one SELECT per
 * entity is emitted and the SELECTs are chained with UNION ALL. An entities limit becomes an INNER
 * JOIN subquery. CreateQuery sets filteredProjections and InstanceSiteIdColumnIndex, which
 * QueryInternal and PostProcessing read after execution, so a query must be built on the same
 * instance before its table is post-processed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Configuration;
using System.Globalization;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Reporting;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;

namespace ValteMex.Orion.Core.Reporting
{
    /// <summary>
    /// Base query builder; subclasses supply the FROM entity and the execution of the built text,
    /// and can override the protected virtual hooks for top limits, date handling, summarization,
    /// aggregation and field naming.
    /// </summary>
    public abstract class DataTableQueryBase : IDataTableQuery
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Alias of the main FROM entity; GetFullFieldName prefixes every column with it, and
        /// GenerateEntitiesLimit switches it to "lnk" while it builds the join subquery.
        /// </summary>
        private readonly string fromAlias = "data";
        private readonly DataSource dataSource;
        private readonly IOperatorProvider operators;
        private readonly IDataSourceFieldProvider provider;
        private readonly IInformationServiceProxyCreator proxyCreator;
        /// <summary>
        /// The setters of Fields, Sorting and TimeFields turn null into an empty sequence, so these
        /// backing fields are never null and Any() can be called on them without a check.
        /// </summary>
        private IEnumerable<QField> fields = Enumerable.Empty<QField>();
        private IEnumerable<FieldRef> timeFields = Enumerable.Empty<FieldRef>();
        private IEnumerable<SortEntry> sorts = Enumerable.Empty<SortEntry>();
        /// <summary>
        /// Hidden time-field columns taken out of the SELECT list, as (alias, field) pairs; rebuilt
        /// by every FilterProjection call, null before the first CreateQuery, and read by
        /// PostProcessing.
        /// </summary>
        private List<Tuple<string, QField>> filteredProjections;

        /// <summary>
        /// Only provider and operators are checked for null; the data source and proxy creator are
        /// stored as given.
        /// </summary>
        public DataTableQueryBase(DataSource dataSource, IInformationServiceProxyCreator proxy, IDataSourceFieldProvider provider, IOperatorProvider operators)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            if (operators == null)
            {
                throw new ArgumentNullException("operators");
            }

            this.provider = provider;
            this.operators = operators;
            this.dataSource = dataSource;
            this.proxyCreator = proxy;
            // If QueryBuilderTopLimit is missing or not an integer, TopLimitatiton stays null and
            // no TOP is written unless the filter's limit asks for one.
            int limit;
            if (int.TryParse(ConfigurationManager.AppSettings["QueryBuilderTopLimit"], out limit))
            {
                this.TopLimitatiton = limit;
            }

            TimeSpan timeout;
            // QueryBuilderTimeout uses TimeSpan syntax, for example "00:05:00" for five minutes; a
            // missing or unparsable value falls back to ten minutes.
            if (TimeSpan.TryParse(ConfigurationManager.AppSettings["QueryBuilderTimeout"], out timeout))
            {
                this.QueryTimeout = timeout;
            }
            else
            {
                this.QueryTimeout = TimeSpan.FromMinutes(10);
            }
        }

        /// <summary>
        /// Default row cap that ParseTopLimitation applies when the filter's limit sets no
        /// TopEntries or TopPercent mode.
        /// </summary>
        protected int? TopLimitatiton { get; set; }

        public abstract string FromEntity { get; }

        /// <summary>
        /// Runs a query built by CreateQuery and returns its rows; QueryInternal calls it inside
        /// the provider settings scope.
        /// </summary>
        public abstract DataTable Query(IQueryResult result);

        public TimeSpan QueryTimeout { get; set; }
        protected bool InlineArguments { get; set; }

        public IOperatorProvider Operators
        {
            get
            {
                return this.operators;
            }
        }

        public IDataSourceFieldProvider Provider
        {
            get
            {
                return this.provider;
            }
        }

        public IInformationServiceProxyCreator ProxyCreator
        {
            get
            {
                return this.proxyCreator;
            }
        }

        public DataSource DataSource
        {
            get
            {
                return this.dataSource;
            }
        }

        /// <summary>
        /// Returns a copy whose text ends with a new line and WITH NOLOCK after everything already
        /// built, including any ORDER BY. The Parameters reference is assigned, not copied, so both
        /// results share one dictionary.
        /// </summary>
        protected virtual IQueryResult CreateQueryWithNoLock(IQueryResult result)
        {
            var queryResult = new QueryResult() { Query = result.Query, Parameters = result.Parameters };
            queryResult.Query += Environment.NewLine + "WITH NOLOCK";
            return queryResult;
        }

        /// <summary>
        /// Brackets each dotted segment: "data.Node.Caption" becomes "[data].[Node].[Caption]".
        /// Null or empty input gives an empty string.
        /// </summary>
        private string EscapeNavigationPath(string navigationPath)
        {
            return string.IsNullOrEmpty(navigationPath) ? string.Empty : $"[{navigationPath.Replace(".", "].[")}]";
        }

        /// <summary>
        /// Order matters here: the filter must be corrected before statistics entities are
        /// collected, hidden time fields are removed before the entities-limit join is built, and
        /// that join must exist before any SELECT is written, because GenerateQuery copies
        /// MasterEntityJoins into each SELECT.
        /// </summary>
        public virtual IQueryResult CreateQuery()
        {
            // Summarization and a time frame both need at least one time field to bucket or range
            // on.
            if (this.SummarizeMode != DataSummarizeMode.NoDataSummarization && !this.TimeFields.Any())
            {
                throw new ArgumentNullException("timeField");
            }

            if (this.TimeFrame != null && !this.TimeFields.Any())
            {
                throw new ArgumentNullException("timeField");
            }

            if (!this.Fields.Any())
            {
                // Implicit fields are written back to Fields, so a later CreateQuery on the same
                // instance treats them as explicit.
                this.Fields = this.GetImplicitFields();
            }

            if (!this.Fields.Any())
            {
                throw new ArgumentNullException("Fields are empty for {0}", this.DataSource.MasterEntity);
            }

            // SummarizeMode and CustomSampleInterval are kept only when at least one field has an
            // aggregation; without one there is nothing to group, so time fields are projected
            // raw. Fields goes through CorrectProjection, which may add a hidden InstanceSiteId
            // column.
            var context = new ParseContext(this)
            {
                Fields = this.CorrectProjection(this.Fields),
                Sorting = this.Sorting,
                TimeFields = this.TimeFields.Select(n => this.Provider.GetField(n).RefID).ToList(),
                TimeFrame = this.TimeFrame,
                SummarizeMode = this.Fields.Any(n => n.Aggregation != Aggregate.NotSpecified) ? this.SummarizeMode : DataSummarizeMode.NoDataSummarization,
                CustomSampleInterval = this.Fields.Any(n => n.Aggregation != Aggregate.NotSpecified) ? this.CustomSummarizePeriod : null,
                FromAlias = this.fromAlias,
                FromEntity = this.FromEntity,
                EntitiesLimit = this.EntitiesLimit,
                Filter = this.Filter
            };

            // ShowAll means no limit; clearing it makes GenerateEntitiesLimit return at once and
            // adds no join.
            if (context.EntitiesLimit != null && context.EntitiesLimit.Limit.Mode == LimitMode.ShowAll)
            {
                context.EntitiesLimit = null;
            }

            // CorrectFilter merges the data source filter, the excluded-server condition and the
            // time range into the context filter without changing this.Filter.
            context.Filter = this.CorrectFilter(context);

            // Keys are the distinct entity names of projected statistics fields; the values are
            // unused and stay null. Because the keys come from Distinct, ToDictionary cannot meet
            // a duplicate.
            var statisticsTables = this.Fields.Select(n => this.Provider.GetField(n.FieldRef))
                .Where(n => n.DataTypeInfo.IsStatistic == true)
                .Select(n => n.RefID.EntityName)
                .Distinct().ToDictionary(n => n);

            if (this.IsFilterExists(context))
            {
                context.Filter.Expression.Visit(n =>
                {
                    if (n.NodeType == ExprType.Field)
                    {
                        var field = this.Provider.GetField(n.Value);
                        if (field.DataTypeInfo.IsStatistic == true)
                        {
                            // The indexer adds the filter's statistics entity or overwrites an
                            // existing key, so an entity already taken from the projection causes
                            // no duplicate-key error.
                            statisticsTables[field.RefID.EntityName] = null;
                        }
                    }
                });
            }

            this.FilterProjection(context);

            // Built before any SELECT because GenerateQuery appends each stored join after FROM.
            this.GenerateEntitiesLimit(context, statisticsTables);

            // With entities A and B the loop writes "SELECT …A…", a new line, "UNION ALL(", then
            // "SELECT …B…", a new line and ")": the first step adds no ")", and the last step adds
            // no new "UNION ALL(". Columns are shared across steps and reused per QField, so every
            // branch gets the same aliases in the same order.
            if (statisticsTables.Count > 1)
            {
                int unionStep = 0;
                foreach (var type in statisticsTables.Keys)
                {
                    // A non-empty FilteredEntity makes GenerateQuery refresh column visibility for
                    // this entity, project unreachable columns as NULL and skip ORDER BY.
                    context.FilteredEntity = type;

                    Expr origianlFilter = null;
                    // The filter is pruned to conditions reachable from this entity and then
                    // restored, so each branch starts from the full expression.
                    if (this.IsFilterExists(context))
                    {
                        origianlFilter = context.Filter.Expression;
                        context.Filter.Expression = this.FilterStatisticsEntity(context.Filter.Expression, type);
                    }

                    this.GenerateQuery(context);

                    if (origianlFilter != null)
                    {
                        context.Filter.Expression = origianlFilter;
                    }

                    context.AppendLine();
                    if (unionStep != 0)
                    {
                        context.Append(")");
                    }

                    if (++unionStep < statisticsTables.Count)
                    {
                        context.AppendLine("UNION ALL(");
                    }
                }
            }
            else
            {
                this.GenerateQuery(context);
            }

            return context;
        }

        /// <summary>
        /// When an InstanceSiteId field exists, records where it sits in the projection, appending
        /// a hidden column when it is absent; for example [Caption, Status] becomes [Caption,
        /// Status, hidden InstanceSiteId] with index 2. When the field is null, the index keeps its
        /// previous value and the list is returned unchanged.
        /// </summary>
        private IEnumerable<QField> CorrectProjection(IEnumerable<QField> fields)
        {
            if (this.InstanceSiteId != null)
            {
                var fieldsList = new List<QField>(this.Fields);
                this.InstanceSiteIdColumnIndex = fieldsList.FindIndex(n => n.FieldRef == this.InstanceSiteId.RefID);
                if (this.InstanceSiteIdColumnIndex == -1)
                {
                    var instanceIdField = new QField()
                    {
                        RefID = Guid.NewGuid(),
                        FieldRef = this.InstanceSiteId.RefID,
                        IsHidden = true,
                        Aggregation = Aggregate.NotSpecified,
                    };

                    fieldsList.Add(instanceIdField);
                    this.InstanceSiteIdColumnIndex = fieldsList.Count - 1;
                }

                return fieldsList;
            }
            else
            {
                return fields;
            }
        }

        /// <summary>
        /// Applies only without summarization or with a custom interval. Each hidden field that is
        /// also a time field is parsed once so its column exists, marked NoProjection, recorded for
        /// PostProcessing and removed from the SELECT list. ORDER BY can still use it because a
        /// NoProjection column is sorted by its expression instead of its alias.
        /// </summary>
        private void FilterProjection(ParseContext context)
        {
            this.filteredProjections = new List<Tuple<string, QField>>();

            if (context.SummarizeMode == DataSummarizeMode.NoDataSummarization || context.CustomSampleInterval.HasValue)
            {
                if (context.TimeFields.Any())
                {
                    context.Fields = context.Fields
                        .Where(n =>
                        {
                            if (n.IsHidden && context.TimeFields.Any(i => i == n.FieldRef))
                            {
                                this.ParseProjection(n, context);

                                var col = context.Columns.First(i => i.QField == n);

                                col.NoProjection = true;
                                this.filteredProjections.Add(new Tuple<string, QField>(col.Alias, n));

                                return false;
                            }

                            return true;
                        })
                        .ToList();
                }
            }
        }

        /// <summary>
        /// Builds "INNER JOIN (subquery) AS lnk ON …" from the entities limit and stores it in
        /// MasterEntityJoins. The context's filter, alias, columns, sorting, fields and builder are
        /// saved, swapped for the subquery and restored at the end. Parameters are not swapped, so
        /// subquery parameters share the main query's numbering.
        /// </summary>
        private void GenerateEntitiesLimit(ParseContext context, Dictionary<string, string> statisticsTables)
        {
            if (context.EntitiesLimit == null)
            {
                return;
            }

            var origianlFilter = context.Filter;
            var originalFromAlias = context.FromAlias;
            var originalColumns = context.Columns;
            var originalColumnsUnique = context.ColumnsUnique;
            var originalEntityLimit = context.EntitiesLimit;
            var originalSorting = context.Sorting;
            var originalFields = context.Fields;
            var originalBuilder = context.Builder;

            List<QField> newFields = context.EntitiesLimit.Fields.ToList();

            string keyFieldName = null;
            // Resolved while FromAlias is still the main alias, so the left side of the ON clause
            // refers to the outer entity, for example data.NodeID.
            if (context.EntitiesLimit != null && context.EntitiesLimit.KeyField != null)
            {
                keyFieldName = context.GetFullFieldName(this.Provider.GetField(context.EntitiesLimit.KeyField.FieldRef).Name);
            }

            // Insert at position 1 needs at least one field from the entities limit to already be
            // in the list.
            if (keyFieldName != null && this.InstanceSiteId != null)
            {
                var fieldInstanceId = this.Provider.GetField(new FieldRef(this.dataSource.MasterEntity, "InstanceSiteId"));
                newFields.Insert(1, new QField()
                {
                    RefID = Guid.NewGuid(),
                    FieldRef = fieldInstanceId.RefID
                });
            }

            var fieldUri = this.Provider.GetField(new FieldRef(this.dataSource.MasterEntity, "Uri"));
            var fullFieldUriName = context.GetFullFieldName(fieldUri.Name);

            // Without a key field the join is made on Uri, which is placed first in the subquery's
            // projection: ON data.Uri = lnk.Uri.
            if (keyFieldName == null)
            {
                newFields.Insert(0, new QField()
                {
                    RefID = Guid.NewGuid(),
                    FieldRef = fieldUri.RefID
                });
            }

            if (context.Filter == null)
            {
                context.Filter = new Filter();
            }
            else
            {
                // A shallow copy is taken so that setting Limit below does not change the caller's
                // filter.
                context.Filter = context.Filter.ShallowCopy();
            }

            // The limit goes into the subquery's filter, so ParseTopLimitation and the DISTINCT
            // check apply TOP, PERCENT or DISTINCT inside the join subquery.
            context.Filter.Limit = context.EntitiesLimit.Limit;
            if (statisticsTables.Count > 1)
            {
                // filter out last statistics types if there are more types usage to perform union
                var types = statisticsTables.Keys.Select(n => n).Where(n => newFields.Any(i => i.FieldRef.EntityName == n)).Distinct().ToList();
                // The test matches exactly one statistics entity: when the subquery fields touch
                // only one of several entities, the filter is pruned to what that entity can
                // reach.
                if (types.Count <= 1 && types.Count != 0)
                {
                    context.Filter.Expression = this.FilterStatisticsEntity(context.Filter.Expression, types[0]);
                }
            }

            context.Columns = new List<ParseContext.Column>();
            context.ColumnsUnique = new Dictionary<string, int>();
            context.Fields = newFields;
            context.FromAlias = "lnk";
            context.Sorting = context.EntitiesLimit.Sorting;
            string keyName = null;
            // Resolved after FromAlias becomes "lnk", so the right side of the ON clause is the
            // key's property name under the subquery alias, for example lnk.NodeID.
            if (context.EntitiesLimit != null && context.EntitiesLimit.KeyField != null)
            {
                var field = this.Provider.GetField(context.EntitiesLimit.KeyField.FieldRef);
                if (field != null && field.RefID != null)
                {
                    keyName = context.GetFullFieldName(field.RefID.PropertyName);
                }
            }

            context.EntitiesLimit = null;
            // A fresh builder keeps the subquery text apart from the main query; MasterEntityJoins
            // is still empty here, so the subquery itself gets no join.
            context.Builder = new StringBuilder();

            context.AppendLine("INNER JOIN (");
            this.GenerateQuery(context);
            context.AppendLine();
            context.AppendFormat(") AS {0} ON {1} = {2}", context.FromAlias, keyFieldName ?? fullFieldUriName, keyName ?? context.GetFullFieldName("Uri"));

            if (keyFieldName != null && this.InstanceSiteId != null)
            {
                // With a key field, rows are matched per server as well, by comparing
                // lnk.InstanceSiteId with the outer alias's normalized InstanceSiteId.
                context.AppendFormat(" AND {0}.InstanceSiteId = {1}", context.FromAlias, string.Join(".", originalFromAlias, this.NormalizeFieldName("InstanceSiteId")));
            }

            context.MasterEntityJoins.Add(context.Builder.ToString());

            context.Filter = origianlFilter;
            context.FromAlias = originalFromAlias;
            context.Columns = originalColumns;
            context.ColumnsUnique = originalColumnsUnique;
            context.EntitiesLimit = originalEntityLimit;
            context.Sorting = originalSorting;
            context.Fields = originalFields;
            context.Builder = originalBuilder;
        }

        /// <summary>
        /// Writes one complete SELECT into the context builder; CreateQuery calls it once per union
        /// branch, and GenerateEntitiesLimit calls it once more for the join subquery.
        /// </summary>
        private void GenerateQuery(ParseContext context)
        {
            context.Append("SELECT ");
            if (context.Filter != null && context.Filter.Limit != null && context.Filter.Limit.Distinct)
            {
                context.Append("DISTINCT ");
            }

            this.ParseTopLimitation(context);

            if (context.IsFilteredEntity)
            {
                // In a union branch every query field is parsed first so that CreateColumnAlias
                // recomputes each column's Visible flag for this entity before the SELECT list is
                // written.
                this.Fields.ToList().ForEach(n => this.ParseProjection(n, context));
            }

            // Each entry has the form "expression AS [alias]", or "NULL AS [alias]" when the
            // column is invisible in this branch.
            context.Append(string.Join(",", this.GenerateFieldsProjection(context)));

            context.AppendLine();
            context.AppendFormat("FROM {0} AS {1}", this.GenerateFromClause(context), context.FromAlias);

            foreach (var join in context.MasterEntityJoins)
            {
                context.AppendLine();
                context.Append(join);
            }

            this.GenerateWhereStatement(context);

            // GROUP BY is written only when at least one visible column is aggregated.
            if (context.Columns.Any(n => n.Visible && n.Aggregate))
            {
                string groupByStatement = string.Join(",", this.GenerateGroupByColumns(context));

                if (!string.IsNullOrEmpty(groupByStatement))
                {
                    context.AppendLine();
                    context.AppendLine("GROUP BY");
                    context.Append(groupByStatement);
                }
            }

            // ORDER BY is left out of union branches. A sort entry naming an unknown column throws
            // KeyNotFoundException, and sorts on invisible columns are dropped. A descending sort
            // on [Caption] becomes "[Caption] DESC"; NotSpecified leaves only a trailing space.
            if (!context.IsFilteredEntity)
            {
                string orderByStatement = string.Join(",",
                    context.Sorting
                        .Select(n =>
                        {
                            var col = context.Columns.FirstOrDefault(i => i.QField.RefID == n.QFieldRefID);
                            if (col == null)
                            {
                                throw new KeyNotFoundException("Invalid column reference " + n.QFieldRefID);
                            }

                            return new { Column = col, n.Direction };
                        })
                        .Where(n => n.Column.Visible)
                        .Select(n => string.Format("{0} {1}", n.Column.NoProjection ? n.Column.Name : (n.Column.Alias ?? n.Column.Name), this.GetOrderFunction(n.Direction)))
                    );

                if (!string.IsNullOrEmpty(orderByStatement))
                {
                    context.AppendLine();
                    context.AppendLine("ORDER BY");
                    context.Append(orderByStatement);
                }
            }
        }

        /// <summary>
        /// Groups by the expressions (not the aliases) of visible, projected, non-aggregated
        /// columns, plus, outside union branches, non-aggregated columns used in sorting, since
        /// ORDER BY may only use grouped expressions.
        /// </summary>
        private IEnumerable<string> GenerateGroupByColumns(ParseContext context)
        {
            return context.Columns
                .Where(n => !n.Aggregate && n.Visible && !n.NoProjection ||
                    !n.Aggregate && !context.IsFilteredEntity && context.Sorting.Any(item => item.QFieldRefID == n.QField.RefID))
                .Select(n => n.Name)
                .ToList();
        }

        private IEnumerable<string> GenerateFieldsProjection(ParseContext context)
        {
            return context.Fields.Select(n => this.ParseProjection(n, context)).ToList();
        }

        /// <summary>
        /// For the CustomSWQL data source type the FROM text is passed through both macro
        /// converters, first ConvertQueryMacrosToParams and then ConvertQueryParamsToMacros; any
        /// other type uses FromEntity as it is.
        /// </summary>
        private string GenerateFromClause(ParseContext context)
        {
            var from = context.FromEntity;

            if (context.Parent.DataSource.Type == DataSourceType.CustomSWQL)
            {
                from = DataTableMacroProcessor.ConvertQueryMacrosToParams(from);
                from = DataTableMacroProcessor.ConvertQueryParamsToMacros(from);
            }

            return from;
        }

        /// <summary>
        /// The whole filter tree is written after WHERE through the recursive ParseQuery.
        /// </summary>
        private void GenerateWhereStatement(ParseContext context)
        {
            if (this.IsFilterExists(context))
            {
                context.AppendLine();
                context.AppendLine("WHERE");

                this.ParseQuery(context.Filter.Expression, context);
            }
        }

        private bool IsFilterExists(ParseContext context)
        {
            return context.Filter != null && context.Filter.Expression != null;
        }

        //it is used for filtering statistic entities when there is more than one entity in query and all of them contain statistics
        private Expr FilterStatisticsEntity(Expr expr, string entityName)
        {
            if (expr == null)
            {
                return null;
            }

            Expr[] newChild = null;
            if (expr.NodeType == ExprType.Field)
            {
                var field = this.Provider.GetField(expr.Value);
                if (!this.Provider.IsAccessibleFrom(entityName, field.RefID))
                {
                    return null;
                }
            }
            else if (expr.NodeType == ExprType.Operator)
            {
                if (expr.Child == null)
                {
                    return null;
                }

                newChild = expr.Child.Select(n => this.FilterStatisticsEntity(n, entityName)).Where(n => n != null).ToArray();
                // The operator is looked up only after its children are pruned, so an unknown
                // operator value fails after the recursion.
                var op = this.Operators[expr.Value];

                if (op.Type == OperatorType.Binary && newChild.Length != 2)
                {
                    return null;
                }

                if (op.Type == OperatorType.Unary && newChild.Length != 1)
                {
                    return null;
                }
                if (newChild.Length == 0)
                {
                    return null;
                }
            }

            return new Expr()
            {
                Value = expr.Value,
                NodeType = expr.NodeType,
                Child = newChild
            };
        }

        /// <summary>
        /// A TopEntries limit uses its Count and a TopPercent limit uses its Percentage with
        /// PERCENT; any other mode keeps TopLimitatiton. With Count 50 the text becomes " TOP 50
        /// ", and with no value nothing is written.
        /// </summary>
        protected virtual void ParseTopLimitation(ParseContext context)
        {
            var limit = this.TopLimitatiton;
            string type = string.Empty;
            if (context.Filter != null && context.Filter.Limit != null)
            {
                var qlimit = context.Filter.Limit;

                switch (qlimit.Mode)
                {
                    case LimitMode.TopEntries:
                        limit = qlimit.Count;
                        break;

                    case LimitMode.TopPercent:
                        limit = qlimit.Percentage;
                        type = "PERCENT";
                        break;
                }
            }

            if (limit.HasValue)
            {
                context.AppendFormat(" TOP {0} {1} ", limit, type);
            }
        }

        /// <summary>
        /// Chooses fields when none are given: every field referenced in the filter plus each one's
        /// ancestor display-name fields, without duplicates. With no filter fields the first field
        /// of the first category of the first group is used instead, and First throws when the
        /// provider has none.
        /// </summary>
        protected virtual IEnumerable<QField> GetImplicitFields()
        {
            var fieldsSimple = new List<FieldRef>();

            FieldRef instanceId = null;

            if (this.Filter != null && this.Filter.Expression != null)
            {
                this.Filter.Expression.Visit(n =>
                {
                    if (n.NodeType == ExprType.Field)
                    {
                        fieldsSimple.Add(n.Value);
                    }
                });
            }

            // This fallback field is used only to reach its ancestor display-name fields: it is
            // removed from the result and comes back only when it has no ancestors, so a field
            // with ancestor [Caption] yields [Caption] alone.
            if (!fieldsSimple.Any())
            {
                var group = this.provider.GetGroups().First();
                var category = this.provider.GetCategories(group.GroupID).First();
                var mandatoryField = this.provider.GetFields(category.CategoryID).First();
                fieldsSimple.Add(mandatoryField.RefID);
                instanceId = mandatoryField.RefID;
            }

            var fields = fieldsSimple.SelectMany(n => this.Provider.GetAncestorDisplayNameFields(n).Select(j => j.RefID)).Union(fieldsSimple).Distinct().ToList();

            if (instanceId != null)
            {
                fields.Remove(instanceId);
            }

            if (!fields.Any() && instanceId != null)
            {
                fields.Add(instanceId);
            }

            return fields.Select(n => new QField() { RefID = Guid.NewGuid(), FieldRef = n }).ToArray();
        }

        /// <summary>
        /// Collects the extra conditions (data source filter, excluded servers, time range) into
        /// one expression and ANDs it with the context filter's expression on a shallow copy, so
        /// the filter's other settings stay and this.Filter is not changed. With no extra
        /// conditions the context filter is returned as it is, even when null.
        /// </summary>
        protected virtual Filter CorrectFilter(ParseContext context)
        {
            var newExpression = this.dataSource.Filter;
            var idsToIgnore = this.Filter?.Limit?.OrionServerIDsToIgnore;
            if (!string.IsNullOrEmpty(idsToIgnore))
            {
                if (this.InstanceSiteId == null)
                {
                    log.Info("Limitation (" + idsToIgnore + ") is skipped due to missing InstanceSiteId property");
                }
                else
                {
                    // outherwise the limit would be created on sub-view query
                    // where this limit was not yet processed (e.g. bandwidth interfaces query)
                    var limitation = new Expr(ExprType.Operator, "NOTIN",
                        new Expr(ExprType.Field, this.InstanceSiteId.RefID),
                        new Expr(ExprType.Constant, idsToIgnore));
                    if (newExpression == null)
                    {
                        newExpression = limitation;
                    }
                    else
                    {
                        newExpression = newExpression.JoinAllWithAnd(limitation);
                    }
                }
            }

            if (context.TimeFrame != null)
            {
                if (!context.TimeFields.Any())
                {
                    throw new ArgumentNullException("TimeField");
                }

                List<Expr> ranges = new List<Expr>();
                foreach (var timeFieldRef in context.TimeFields)
                {
                    var timeField = this.provider.GetField(timeFieldRef);

                    // A half-open range per time field, field >= start AND field < end, with both
                    // ends in round-trip "o" format, so a row exactly at End is excluded.
                    var timeRange = new Expr(ExprType.Operator, "AND",
                        new Expr(ExprType.Operator, ">=",
                            new Expr(ExprType.Field, timeField.RefID),
                            new Expr(ExprType.Constant, context.TimeFrame.Start.ToString("o"))),
                        new Expr(ExprType.Operator, "<",
                            new Expr(ExprType.Field, timeField.RefID),
                            new Expr(ExprType.Constant, context.TimeFrame.End.ToString("o"))));

                    ranges.Add(timeRange);
                }

                // Several time fields are joined with OR, so a row matches when any one of them
                // falls in the frame.
                var timeExpression = ranges.Count == 1 ? ranges[0] : new Expr(ExprType.Operator, "OR", ranges.ToArray());

                if (newExpression == null)
                {
                    newExpression = timeExpression;
                }
                else
                {
                    newExpression = new Expr(ExprType.Operator, "AND", newExpression, timeExpression);
                }
            }

            if (newExpression == null)
            {
                return context.Filter;
            }

            if (context.Filter == null)
            {
                return new Filter() { Expression = newExpression };
            }

            var filter = context.Filter.ShallowCopy();

            if (context.Filter.Expression == null)
            {
                filter.Expression = newExpression;
            }
            else
            {
                filter.Expression = new Expr(ExprType.Operator, "AND", context.Filter.Expression, newExpression);
            }

            return filter;
        }

        /// <summary>
        /// Builds the column expression in this order: bracketed full name, date-kind hook, time
        /// bucketing for time fields, MinValue guard, aggregation, and then alias assignment. When
        /// the same QField is parsed again, the existing column and its first expression are
        /// reused, and only the visibility is recomputed.
        /// </summary>
        protected virtual string ParseProjection(QField qfield, ParseContext context)
        {
            var field = this.provider.GetField(qfield.FieldRef);
            string fullColumnName = this.EscapeNavigationPath(context.GetFullFieldName(field.Name));

            fullColumnName = this.HandleDateTimeKind(fullColumnName, field);

            if (context.SummarizeMode != DataSummarizeMode.NoDataSummarization || context.CustomSampleInterval.HasValue)
            {
                if (context.TimeFields.Contains(field.RefID))
                {
                    if (context.CustomSampleInterval.HasValue)
                    {
                        fullColumnName = this.GetSummarizeDataColumn(fullColumnName, context.CustomSampleInterval.Value);
                    }
                    else
                    {
                        fullColumnName = this.GetSummarizeDataColumn(fullColumnName, context.SummarizeMode);
                    }
                }
            }

            if (!string.IsNullOrEmpty(field.DataTypeInfo.MinValue))
            {
                // With MinValue "0" the column becomes "CASE WHEN x < 0 THEN NULL ELSE x END".
                // Because this happens before aggregation, values below the minimum are ignored by
                // AVG, SUM and the others.
                fullColumnName = string.Format("CASE WHEN {0} < {1} THEN NULL ELSE {0} END", fullColumnName, field.DataTypeInfo.MinValue);
            }

            if (qfield.Aggregation != Aggregate.NotSpecified)
            {
                if (field.DataTypeInfo.IsStatistic == true && qfield.Aggregation == Aggregate.Average)
                {
                    //look for weight column
                    if (this.Provider.TryGetField(new FieldRef(field.RefID.EntityName, "Weight", field.RefID.NavigationPath), out var weightField))
                    {
                        // Weighted average that leaves out null values: values 10 and 20 with
                        // weights 1 and 3 give (10+60)/(1+3) = 17.5. A null value adds nothing to
                        // the numerator, and its weight is replaced by 0 in the denominator. The
                        // 1.0 factors force non-integer arithmetic.
                        fullColumnName = string.Format("SUM(1.0*({0})*({1}))/SUM(1.0*case when (({0}) is null) then 0 else ({1}) end)", fullColumnName, context.GetFullFieldName(weightField.Name));
                    }
                    else
                    {
                        fullColumnName = this.GetColumnWithAggregationFunction(qfield.Aggregation, fullColumnName);
                    }
                }
                else
                {
                    fullColumnName = this.GetColumnWithAggregationFunction(qfield.Aggregation, fullColumnName);
                }
            }

            var column = context.CreateColumnAlias(qfield, fullColumnName);

            return string.Format("{0} AS {1}", column.Visible ? column.Name : "NULL", column.Alias);
        }

        /// <summary>
        /// Hook for adjusting date columns; the base returns the name unchanged, and subclasses can
        /// delegate to HandleLocalAndUtcDates.
        /// </summary>
        protected virtual string HandleDateTimeKind(string columnName, Field field)
        {
            return columnName;
        }

        //this is an example implementation so this code can be used in another query builders
        protected string HandleLocalAndUtcDates(string columnName, Field field)
        {
            if (this.ProjectionDateTimeKind == DateTimeKind.Local && field.DataTypeInfo.DataType == DataType.DateTime)
            {
                var utcIsInLocalTime = field.DataTypeInfo.UtcTimeIsInLocalTime;
                if (utcIsInLocalTime != true) // if UtcTimeIsInLocalTime property is null, the SQL SWIS converts all datetimes to local time; if the value is false, the value is not converted
                {
                    columnName = string.Format("toLocal({0})", columnName);
                }
            }

            return columnName;
        }

        /// <summary>
        /// Writes one expression node wrapped in parentheses. Operators write themselves through
        /// their provider entry; a field is written as a bracketed name, and its type is remembered
        /// for the constants that follow; a constant is converted and emitted as a literal or
        /// parameter. Unknown node types throw NotImplementedException.
        /// </summary>
        protected virtual void ParseQuery(Expr e, ParseContext context)
        {
            context.Append("(");

            if (e.NodeType == ExprType.Operator)
            {
                var op = this.Operators[e.Value];
                if (e.Child == null)
                {
                    throw new ArgumentException("Invalid child for " + op.RefID, "Child");
                }

                op.ParseQuery(e, context);
            }
            else if (e.NodeType == ExprType.Field)
            {
                var field = this.provider.GetField(e.Value);

                string fullColumnName = this.EscapeNavigationPath(context.GetFullFieldName(field.Name));

                context.Append(fullColumnName);

                // topStackDataType is never reset, so a constant is parsed with the type of the
                // most recently written field, even one in another branch of the tree.
                context.topStackDataType = field.DataTypeInfo.DataType;
            }
            else if (e.NodeType == ExprType.Constant || e.NodeType == ExprType.ConstantInline)
            {
                object value = e.Value;
                // When parsing with the remembered type fails, or no type is known, the raw value
                // is used unchanged.
                if (context.topStackDataType == null || !context.topStackDataType.TryParse(e.Value, out value))
                {
                    value = e.Value;
                }

                if (value is DateTime)
                {
                    if (((DateTime)value).Kind == DateTimeKind.Local || ((DateTime)value).Kind == DateTimeKind.Unspecified)
                    {
                        // Local or unspecified dates are converted with the offset valid at that
                        // date. For example, in a zone at UTC+02:00, 10:00 local becomes 08:00 and
                        // is then marked as UTC.
                        value = ((DateTime)value).ToUniversalTime();
                        value = DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc);
                    }
                    else
                    {
                        // A value already of Utc kind is returned unchanged by ToUniversalTime.
                        value = ((DateTime)value).ToUniversalTime();
                    }
                }

                // ExprType.Constant values are passed with forceInline true and written as
                // literals; ConstantInline values become @p parameters unless InlineArguments is
                // set.
                var includeQuotes = e.NodeType == ExprType.Constant;
                var tag = context.CreateParameter(value, includeQuotes);
                context.Append(tag);
            }
            else
            {
                throw new NotImplementedException("Unknown expression type " + e.NodeType);
            }

            context.Append(")");
        }

        /// <summary>
        /// Buckets times into fixed intervals counted from 1970-01-01: with 900 seconds, 10:07:30
        /// maps to 10:00:00. Fractional seconds are truncated by the int cast, so an interval under
        /// one second gives a divisor of 0.
        /// </summary>
        protected virtual string GetSummarizeDataColumn(string columnName, TimeSpan interval)
        {
            var seconds = (int)interval.TotalSeconds;

            return string.Format("ADDSECOND(FLOOR(SECONDDIFF('1970-01-01T00:00:00', {0}) / {1}) * {2}, '1970-01-01T00:00:00')", columnName, seconds, seconds);
        }

        /// <summary>
        /// Maps each calendar mode to a DateTrunc unit; NoDataSummarization returns the name
        /// unchanged, and any other value throws NotSupportedException.
        /// </summary>
        protected virtual string GetSummarizeDataColumn(string columnName, DataSummarizeMode mode)
        {
            switch (mode)
            {
                case DataSummarizeMode.ByYear:
                    columnName = string.Format("DateTrunc('year',{0})", columnName);
                    break;

                case DataSummarizeMode.ByQuarter:
                    columnName = string.Format("DateTrunc('quarter',{0})", columnName);
                    break;

                case DataSummarizeMode.ByWeek:
                    columnName = string.Format("DateTrunc('week',{0})", columnName);
                    break;

                case DataSummarizeMode.ByMonth:
                    columnName = string.Format("DateTrunc('month',{0})", columnName);
                    break;

                case DataSummarizeMode.ByHour:
                    columnName = string.Format("DateTrunc('hour',{0})", columnName);
                    break;

                case DataSummarizeMode.ByDay:
                    columnName = string.Format("DateTrunc('day',{0})", columnName);
                    break;

                case DataSummarizeMode.NoDataSummarization:
                    columnName = columnName;
                    break;

                default:
                    throw new NotSupportedException("Unknown summarizatoin " + mode);
            }

            return columnName;
        }

        protected virtual string GetOrderFunction(Ordering item)
        {
            switch (item)
            {
                case Ordering.Descending: return "DESC";
                case Ordering.Ascending: return "ASC";
                case Ordering.NotSpecified: return string.Empty;
                default: throw new NotSupportedException("Unknown ordering " + item);
            }
        }

        /// <summary>
        /// Wraps the column in the matching aggregate function; NotSpecified and unknown values
        /// throw NotSupportedException, so callers check for NotSpecified first.
        /// </summary>
        protected virtual string GetColumnWithAggregationFunction(Aggregate item, string columnName)
        {
            switch (item)
            {
                case Aggregate.Average: return string.Format("AVG({0})", columnName);
                case Aggregate.Count: return string.Format("COUNT({0})", columnName);
                case Aggregate.Max: return string.Format("MAX({0})", columnName);
                case Aggregate.Min: return string.Format("MIN({0})", columnName);
                case Aggregate.Sum: return string.Format("SUM({0})", columnName);
                case Aggregate.CountDistinct: return string.Format("COUNT(DISTINCT {0})", columnName);
                default: throw new NotSupportedException("Unknown aggregation " + item);
            }
        }

        /// <summary>
        /// Hook for adjusting property names; the base returns them as given. It is used by
        /// GetFullFieldName and by the InstanceSiteId join condition.
        /// </summary>
        protected virtual string NormalizeFieldName(string fieldName)
        {
            return fieldName;
        }

        /// <summary>
        /// Used for logging: for example "Command:SELECT …\r\nParameters:p0=[5],p1=[abc]", or
        /// "none" when there is no parameter dictionary.
        /// </summary>
        public static string DumpQuery(IQueryResult result)
        {
            return string.Format("Command:{0}\r\nParameters:{1}", result.Query, result.Parameters == null ? "none" : string.Join(",", result.Parameters.Select(n => string.Format("{0}=[{1}]", n.Key, n.Value))));
        }

        public IEnumerable<QField> Fields
        {
            get
            {
                return this.fields;
            }

            set
            {
                this.fields = value;

                if (this.fields == null)
                {
                    this.fields = Enumerable.Empty<QField>();
                }
            }
        }

        public IEnumerable<SortEntry> Sorting
        {
            get
            {
                return this.sorts;
            }

            set
            {
                this.sorts = value;

                if (this.sorts == null)
                {
                    this.sorts = Enumerable.Empty<SortEntry>();
                }
            }
        }

        public Filter Filter
        {
            get;
            set;
        }

        public DataSummarizeMode SummarizeMode
        {
            get;
            set;
        }

        public DateTimeKind ProjectionDateTimeKind
        {
            get;
            set;
        }

        public IEnumerable<FieldRef> TimeFields
        {
            get
            {
                return this.timeFields;
            }

            set
            {
                this.timeFields = value;

                if (this.timeFields == null)
                {
                    this.timeFields = Enumerable.Empty<FieldRef>();
                }
            }
        }

        public ITimeFrame TimeFrame
        {
            get;
            set;
        }

        public TimeSpan? CustomSummarizePeriod
        {
            get;
            set;
        }

        /// <summary>
        /// Clears the settings that CreateQuery reads; EntitiesLimit, ProjectionDateTimeKind,
        /// InjectInstanceSiteId and InstanceSiteIdColumnIndex are left as they are.
        /// </summary>
        public virtual void Reset()
        {
            this.Fields = null;
            this.Sorting = null;
            this.Filter = null;
            this.TimeFields = null;
            this.TimeFrame = null;
            this.CustomSummarizePeriod = null;
            this.SummarizeMode = DataSummarizeMode.NoDataSummarization;
        }

        /// <summary>
        /// Lists every field ref the query will touch: projected fields (implicit ones when Fields
        /// is empty, computed but not stored), data source filter fields, user filter fields and
        /// time fields, without duplicates. The sequence is built lazily and is evaluated each time
        /// it is enumerated.
        /// </summary>
        protected IEnumerable<FieldRef> GetAllReferencedFields()
        {
            IEnumerable<FieldRef> implicitFields = (this.Fields.Any() ? this.Fields : this.GetImplicitFields())
                .Select(qf => qf.FieldRef);

            if (this.DataSource.Filter != null)
            {
                implicitFields = implicitFields.Concat(this.DataSource.Filter.GetAllFieldsInTree());
            }

            if (this.Filter != null && this.Filter.Expression != null)
            {
                implicitFields = implicitFields.Concat(this.Filter.Expression.GetAllFieldsInTree());
            }

            implicitFields = implicitFields.Concat(this.TimeFields);

            return implicitFields.Distinct();
        }

        /// <summary>
        /// Checks that the query runs by executing it with a TOP 1 limit on a shallow copy of the
        /// filter, then puts the caller's filter back. An entities-limit subquery keeps its own
        /// limit.
        /// </summary>
        public virtual void Validate()
        {
            log.DebugFormat("Validation query dataSource: {0}/{1}", this.DataSource.Name, this.DataSource.RefId);

            var filter = this.Filter;

            this.Filter = filter == null ? new Filter() : filter.ShallowCopy();

            this.Filter.Limit = new Limit()
            {
                Mode = LimitMode.TopEntries,
                Count = 1
            };

            this.QueryInternal();

            this.Filter = filter;
        }

        /// <summary>
        /// Evaluated on every access: null when injection is off; otherwise the master entity's
        /// InstanceSiteId field, or else the first provider field of any entity whose property name
        /// matches "InstanceSiteId" ignoring case, or null.
        /// </summary>
        public virtual Field InstanceSiteId
        {
            get
            {
                if (!this.InjectInstanceSiteId)
                {
                    return null;
                }

                var fieldRef = new FieldRef(this.dataSource.MasterEntity, "InstanceSiteId");
                if (this.provider.TryGetField(fieldRef, out var @field))
                {
                    return @field;
                }

                return this.provider.GetFields().FirstOrDefault(n => n.RefID.PropertyName.Equals("InstanceSiteId", StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Position of the InstanceSiteId column in the projection, set by CorrectProjection and
        /// copied to the result table by QueryInternal.
        /// </summary>
        public int? InstanceSiteIdColumnIndex
        {
            get;
            set;
        }
        public bool InjectInstanceSiteId { get; set; } = true;

        public ReportDataTable Query()
        {
            return this.QueryInternal();
        }

        /// <summary>
        /// Builds the query, logs its dump, and runs it inside a settings scope that applies
        /// QueryTimeout, error appending and federation. Then post-processes the table outside that
        /// scope. Any failure is logged with the full query and rethrown by "throw;", which keeps
        /// the original stack trace.
        /// </summary>
        private ReportDataTable QueryInternal()
        {
            var query = this.CreateQuery();

            log.DebugFormat("Executing query dataSource: {0}/{1} Query:{2}", this.DataSource.Name, this.DataSource.RefId, DumpQuery(query));
            try
            {
                ReportDataTable table = null;
                using (new SwisSettingsContext()
                    {
                        DataProviderTimeout = this.QueryTimeout,
                        AppendErrors = true,
                        FederationEnabled = true
                    })
                {
                    table = new ReportDataTable(this.Query(query));
                    table.InstanceSiteIdColumnIndex = this.InstanceSiteIdColumnIndex;
                }

                log.DebugFormat("Finished query dataSource: {0}/{1}", this.DataSource.Name, this.DataSource.RefId);
                return this.PostProcessing(table);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Errored query dataSource: {0}/{1} Query:{2}", this.DataSource.Name, this.DataSource.RefId, DumpQuery(query)), ex);
                throw;
            }
        }

        public Field GetMetaData(string qualifiedPropertyName)
        {
            return this.provider.GetField(qualifiedPropertyName);
        }

        /// <summary>
        /// Returns only the text, with every value inlined as a literal, so the result can be read
        /// or run without a parameter dictionary.
        /// </summary>
        public string QueryCommandText()
        {
            this.InlineArguments = true;
            var query = this.CreateQuery();
            this.InlineArguments = false;
            return query.Query;
        }

        public EntitiesLimit EntitiesLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Adds an empty column for each hidden time field removed by FilterProjection, placed at
        /// that field's position in Fields so columns line up with Fields. For Fields [Caption,
        /// Timestamp, Value] with Timestamp hidden, "[Timestamp]" is trimmed to "Timestamp" and
        /// inserted at ordinal 1. Projections are recorded in field order, so each insert lands
        /// after earlier ones.
        /// </summary>
        protected virtual ReportDataTable PostProcessing(ReportDataTable table)
        {
            if (this.filteredProjections == null)
            {
                return table;
            }

            foreach (var projection in this.filteredProjections)
            {
                int index = 0;
                foreach (var field in this.Fields)
                {
                    if (field == projection.Item2)
                    {
                        table.Columns.Add(projection.Item1.Trim(']', '[')).SetOrdinal(index);
                    }

                    index++;
                }
            }

            return table;
        }

        public interface IQueryResult
        {
            string Query { get; }
            IDictionary<string, object> Parameters { get; }
        }

        public class QueryResult : IQueryResult
        {
            public string Query { get; set; }

            public IDictionary<string, object> Parameters { get; set; }
        }

        /// <summary>
        /// Mutable state for building one query: the text builder, columns, parameters, joins and
        /// the current alias, fields, sorting and filter. It also serves as the returned
        /// IQueryResult.
        /// </summary>
        protected class ParseContext : IQueryBuilderContext, IQueryResult
        {
            /// <summary>
            /// Name holds the column expression used in GROUP BY and in ORDER BY for NoProjection
            /// columns; Alias is the bracketed output name; Visible false projects NULL in a union
            /// branch; NoProjection marks hidden time fields left out of the SELECT list.
            /// </summary>
            public class Column
            {
                public QField QField;
                public string Name;
                public string Alias;
                public bool Aggregate;
                public bool Visible;
                public bool NoProjection;
            }

            public class Param
            {
                public string Name;
                public object Value;
            }

            public DataSummarizeMode SummarizeMode;
            public IEnumerable<FieldRef> TimeFields;
            public ITimeFrame TimeFrame;
            /// <summary>
            /// Data type of the last field written by ParseQuery, used to parse the constants that
            /// follow it.
            /// </summary>
            public DataType topStackDataType;

            public Filter Filter;
            public EntitiesLimit EntitiesLimit;
            /// <summary>
            /// Entity of the current union branch; set only when several statistics entities are
            /// queried.
            /// </summary>
            public string FilteredEntity;
            public bool IsFilteredEntity { get { return !string.IsNullOrEmpty(this.FilteredEntity); } }

            public StringBuilder Builder = new StringBuilder();
            public List<Column> Columns = new List<Column>();
            /// <summary>
            /// Counts how many columns share each property name, so CreateColumnAlias can give the
            /// later ones numbered aliases.
            /// </summary>
            public Dictionary<string, int> ColumnsUnique = new Dictionary<string, int>();
            /// <summary>
            /// Shared by the main query and the entities-limit subquery, so parameter names stay
            /// unique across the whole text.
            /// </summary>
            public Dictionary<string, Param> Parameters = new Dictionary<string, Param>();

            /// <summary>
            /// Join clauses appended after the FROM line of every SELECT, including each union
            /// branch.
            /// </summary>
            public List<string> MasterEntityJoins { get; } = new List<string>();

            public ParseContext(DataTableQueryBase parent)
            {
                this.Parent = parent;
            }

            public Field GetField(string fieldRefID)
            {
                return this.Parent.provider.GetField(fieldRefID);
            }

            public void ProcessExpression(Expr e)
            {
                this.Parent.ParseQuery(e, this);
            }

            public string CreateParameter(object value)
            {
                return this.CreateParameter(value, false);
            }

            public string CreateParameter(object value, bool forceInline)
            {
                if (this.Parent.InlineArguments || forceInline)
                {
                    if (value is DateTime)
                    {
                        var date = (DateTime)value;
                        date = date.ToUniversalTime();
                        return string.Format("'{0}'", date.ToString("yyyyMMdd H':'m':'s'.'FFF"));
                    }
                    else if (value is string)
                    {
                        return string.Format("'{0}'", ((string)value).Replace("'", "''"));
                    }
                    else
                    {
                        return Convert.ToString(value, CultureInfo.InvariantCulture);
                    }
                }

                var name = string.Format("p{0}", this.Parameters.Count);
                Param param = new Param { Name = name, Value = value };
                this.Parameters.Add(name, param);

                return "@" + name;
            }

            /// <summary>
            /// Reuses the column already made for this QField (compared with ==); otherwise it
            /// creates one whose alias comes from the property name, numbered when the name
            /// repeats: [Status], then [Status1], then [Status2]. The expression passed on a later
            /// call for the same QField is ignored.
            /// </summary>
            public Column CreateColumnAlias(QField qfield, string columnName)
            {
                var prefixName = qfield.FieldRef.PropertyName;
                var columnAlias = prefixName;

                var column = this.Columns.FirstOrDefault(n => n.QField == qfield);
                if (column == null)
                {
                    int cnt = 0;
                    if (this.ColumnsUnique.TryGetValue(prefixName, out cnt))
                    {
                        columnAlias += cnt;
                    }

                    this.ColumnsUnique[prefixName] = cnt + 1;

                    column = new Column()
                    {
                        QField = qfield,
                        Name = columnName,
                        Alias = string.Format("[{0}]", columnAlias),
                        Aggregate = qfield.Aggregation != Aggregate.NotSpecified,
                        Visible = true,
                    };
                    this.Columns.Add(column);
                }

                // Recomputed on every call so the same column can be visible in one union branch
                // and NULL in another.
                if (!string.IsNullOrEmpty(this.FilteredEntity))
                {
                    // all columns in union all must have some projection, however when union all is performed some column types could be omited by a type and replaced by NULL
                    column.Visible = this.Parent.Provider.IsAccessibleFrom(this.FilteredEntity, qfield.FieldRef);
                }

                return column;
            }

            public void AppendLine()
            {
                this.Builder.AppendLine();
            }

            public void AppendLine(string line)
            {
                this.Builder.AppendLine(line);
            }

            public void Append(string text)
            {
                this.Builder.Append(text);
            }

            public void AppendFormat(string format, params object[] arguments)
            {
                this.Builder.AppendFormat(format, arguments);
            }

            public string Query
            {
                get { return this.Builder.ToString(); }
            }

            /// <summary>
            /// Builds a new name-to-value dictionary on each access from the Param entries.
            /// </summary>
            IDictionary<string, object> IQueryResult.Parameters
            {
                get { return this.Parameters.Select(n => n.Value).ToDictionary(n => n.Name, v => v.Value); }
            }

            public DataTableQueryBase Parent { get; private set; }

            public string FromEntity { get; set; }

            public string FromAlias { get; set; }

            public IEnumerable<QField> Fields { get; set; }

            public IEnumerable<SortEntry> Sorting { get; set; }

            /// <summary>
            /// Prefixes the normalized name with the current alias: "Caption" becomes
            /// "data.Caption", or "lnk.Caption" inside the entities-limit subquery.
            /// </summary>
            public string GetFullFieldName(string fieldName)
            {
                return string.Join(".", this.FromAlias, this.Parent.NormalizeFieldName(fieldName));
            }

            public TimeSpan? CustomSampleInterval { get; set; }
        }
    }
}
