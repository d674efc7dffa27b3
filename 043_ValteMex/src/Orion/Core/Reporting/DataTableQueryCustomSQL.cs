/*
 * Runs report tables over a user-written SQL command: the command text is sent as written, with
 * its macros expanded, instead of a query built from the selected fields. CreateQuery takes the
 * command text and expands macros through ParseMacros. Query then expands macros on the query
 * again, works out the row limit and executes it through the information service's ExecuteSQL
 * verb. PostProcessing then trims and reorders the returned columns to match the selected fields
 * before the base class post-processes the table. The remaining overrides supply the SQL-dialect
 * pieces the base query builder asks for: the FROM source, bracketed field names and
 * date-bucketing expressions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;

namespace ValteMex.Orion.Core.Reporting
{
    public class DataTableQueryCustomSQL : DataTableQueryBase
    {
        public DataTableQueryCustomSQL(IInformationServiceProxyCreator proxy, IDataSourceFieldProvider provider, DataSource dataSource)
            : base(dataSource, proxy, provider, new OperatorProvider())
        {
        }

        /// <summary>
        /// Wraps the command text in parentheses so the base builder can use the user's SQL as a
        /// derived table in its FROM clause.
        /// </summary>
        public override string FromEntity
        {
            get { return string.Format("({0})", DataSource.CommandText); }
        }

        /// <summary>
        /// Brackets the name so that column names with spaces or reserved words stay valid SQL
        /// identifiers.
        /// </summary>
        protected override string NormalizeFieldName(string fieldName)
        {
            return string.Format("[{0}]", fieldName);
        }

        /// <summary>
        /// PassThruMode returns true, so this returns the command text with macros expanded and an
        /// empty parameter set.
        /// </summary>
        public override IQueryResult CreateQuery()
        {
            if(PassThruMode)
            {
                return new QueryResult()
                {
                    Query = ParseMacros(DataSource.CommandText),
                    Parameters = new Dictionary<string, object>()
                };
            }
            return base.CreateQuery();
        }

        /// <summary>
        /// Every field the provider knows becomes an implicit selection, each with a fresh Guid as
        /// its RefID and pointing at the provider field's RefID.
        /// </summary>
        protected override IEnumerable<QField> GetImplicitFields()
        {
            return Provider.GetFields().Select(n => new QField { RefID = Guid.NewGuid(), FieldRef = n.RefID }).ToArray();
        }

        /// <summary>
        /// Buckets a timestamp into fixed intervals: seconds since the Unix epoch are divided by
        /// the interval in seconds, floored, multiplied back and added to the epoch again. For a
        /// 15-minute interval (900 s), a value 1000 s after the epoch gives 1000/900 = 1, times 900
        /// = 900, so it falls into the bucket that starts 900 s after the epoch.
        /// </summary>
        protected override string GetSummarizeDataColumn(string columnName, TimeSpan interval)
        {
            var seconds = (int)interval.TotalSeconds;

            return string.Format("DATEADD(SECOND, FLOOR( DATEDIFF(SECOND, '1970-01-01T00:00:00', {0}) / {1}) * {2}, '1970-01-01T00:00:00')", columnName, seconds, seconds);
        }

        /// <summary>
        /// Each case truncates the column to the start of its period by counting whole periods
        /// since day 0 with DATEDIFF and adding that count back to day 0 with DATEADD. An unknown
        /// mode throws instead of silently grouping by the raw value.
        /// </summary>
        protected override string GetSummarizeDataColumn(string columnName, DataSummarizeMode mode)
        {
            string column = columnName;
            switch(mode)
            {
                case DataSummarizeMode.ByYear:
                    column = string.Format("DATEADD(year, DATEDIFF(year, 0, {0}), 0)", columnName);
                    break;
                case DataSummarizeMode.ByQuarter:
                    column = string.Format("DATEADD(quarter, DATEDIFF(quarter, 0, {0}), 0)", columnName);
                    break;
                case DataSummarizeMode.ByWeek:
                    column = string.Format("DATEADD(week, DATEDIFF(week, 0, {0}), 0)", columnName);
                    break;
                case DataSummarizeMode.ByMonth:
                    column = string.Format("DATEADD(month, DATEDIFF(month, 0, {0}), 0)", columnName);
                    break;
                case DataSummarizeMode.ByHour:
                    column = string.Format("DATEADD(hour, DATEDIFF(hour, 0, {0}), 0)", columnName);
                    break;
                case DataSummarizeMode.ByDay:
                    column = string.Format("DATEADD(day, DATEDIFF(day, 0, {0}), 0)", columnName);
                    break;
                case DataSummarizeMode.ByDayOfWeek:
                    // Day-of-week grouping maps each date onto the first week from day 0
                    // (1900-01-01, a Monday), so all dates sharing a weekday fall together.
                    column = string.Format("DATEADD(day, DATEDIFF(day, 0, {0}) % 7, 0)", columnName);
                    break;
                case DataSummarizeMode.NoDataSummarization:
                    column = columnName;
                    break;
                default:
                    throw new NotSupportedException("Unknown summarizatoin " + mode);
            }
            return column;
        }

        protected override ReportDataTable PostProcessing(ReportDataTable table)
        {
            // The pass-through query returns every column of the user's SQL, so columns that are
            // not selected fields are dropped and the rest are reordered to match the field order.
            // A selected field missing from the result is skipped; names match ignoring case.
            if (PassThruMode && Fields.Any())
            {
                // The names are copied into a list first because columns are removed from the
                // table inside the loop.
                var columnsNames = table.Columns.OfType<DataColumn>().Select(n => n.ColumnName).ToList();
                var fn = Fields.Select(n => n.FieldRef.PropertyName).ToList();
                foreach (var columnsName in columnsNames)
                    if (!fn.Contains(columnsName, StringComparer.OrdinalIgnoreCase))
                        table.Columns.Remove(columnsName);

                // Surviving columns get consecutive ordinals in the order of the selected fields.
                // For fields [b, a] and result columns a, b, c: c is removed, b gets ordinal 0 and
                // a gets 1. The DataColumnCollection name indexer returns null for a missing
                // column, which is why the null check skips it.
                var ordinal = 0;
                for (int i = 0; i < fn.Count; i++)
                {
                    var column = table.Columns[fn[i]];
                    if (column != null)
                        column.SetOrdinal(ordinal++);
                }
            }

            return base.PostProcessing(table);
        }

		/// <summary>
		/// Limit 0 is sent when pass-through mode is off. In pass-through mode a filter limit count
		/// wins over the report's TOP value because it is assigned last: with TOP 100 and a filter
		/// limit of 10, 10 is sent.
		/// </summary>
		public override DataTable Query(IQueryResult result)
		{
			int limit = 0;
			if (PassThruMode)
			{
		        if (TopLimitatiton.HasValue) // TOP is from report model
		        {
			        limit = TopLimitatiton.Value;
		        }

		        if (Filter is not null && Filter.Limit is not null)
		        {
			        if (Filter.Limit.Count.HasValue)
			        {
				        limit = Filter.Limit.Count.Value;
			        }
		        }
			}

			using (var proxy = ProxyCreator.Create())
            {
                // The query is passed through ParseMacros again here before it is sent to
                // ExecuteSQL, with the parameters and limit as further arguments.
                var dataTable = proxy.Invoke<DataTable>("Orion.Reporting", "ExecuteSQL",
                    ParseMacros(result.Query),
                    result.Parameters,
                    limit,
                    false);

                return dataTable;
            }
		}

        /// <summary>
        /// A new macro processor is built per call. A time frame supplies the FromTime/ToTime
        /// macros, then every QueryContext entry is added as a named macro formatted with the
        /// default formatting string, and finally the text is expanded.
        /// </summary>
        private string ParseMacros(string value)
        {
            var macroProcessor = new DataTableMacroProcessor();
            if (this.TimeFrame is not null) macroProcessor.Context = MacroProcessingContextFactory.GetDefaultMacroProcessingContext(this.TimeFrame.Start, this.TimeFrame.End);
            if (DataSource.QueryContext is not null)
            {
                foreach (var c in DataSource.QueryContext)
                {
                    macroProcessor.Context.Macros.Add(new MacroContext(c.Key, c.Value,
                        MacroProcessingContext.DefaultFormattingString));
                }
            }

            return macroProcessor.ParseMacros(value);
        }

        bool PassThruMode
        {
            get { return true; }
        }
    }
}
