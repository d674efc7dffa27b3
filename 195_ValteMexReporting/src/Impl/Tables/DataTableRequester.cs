/*
 * Builds and runs a table query from a table configuration, then prepares the result for
 * rendering. DoQuery records field metadata for the configured columns followed by the
 * preprocessor's fields, maps each column to result-table positions, and configures the fetcher's
 * fields, filter, limit, sorting and time frame. It then runs the query, trims rows beyond
 * ForcedMaxRows, and appends one output column for each transformed column. Coords is only
 * meaningful after DoQuery.
 */
using System;
using System.Data;
using System.Linq;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;
using ValteMex.Reporting.Models.Timing;

namespace ValteMex.Reporting.Impl.Tables
{
    public class DataTableRequester
    {
        private static readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();
        private const int OutputNotAddedYet = -1;
        private readonly DataTablePreProcessor _preProcessor;
        private readonly TableConfiguration _config;
        private readonly IDataTableQuery _fetcher;
        private readonly IDataTransformRepository _transforms;
        private ColumnCoords[] _coords;
        /// <summary>
        /// Metadata in the same order as the query fields, with columns first and preprocessor
        /// fields after; its indexes are used as column indexes into Table.
        /// </summary>
        private Field[] _allFields;

        public ReportDataTable Table { get; private set; }
        public int? ForcedMaxRows { get; set; }
        internal ColumnCoords[] Coords { get { return _coords; } }

        public DataTableRequester(IDataTableQuery fetcher, DataTablePreProcessor preProcessor, TableConfiguration config, IDataTransformRepository transforms)
        {
            _preProcessor = preProcessor;
            _config = config;
            _fetcher = fetcher;
            _transforms = transforms;
        }

        /// <summary>
        /// Adjusts the summary calculation to the field's declared type. DateTime drops Average,
        /// and Boolean turns any calculation into Count. Text, Char, Uuid and Enumerated drop Sum
        /// and Average but keep Min, Max and Count. Any other type keeps its mode. A column without
        /// a summary yields NotSpecified, and one without field type info keeps its mode.
        /// </summary>
        private static Aggregate GetCorrectedAggregate(TableColumn col)
        {
            if (col == null || col.Summary == null)
                return Aggregate.NotSpecified;
            Aggregate mode = col.Summary.Calculation;

            if (mode == Aggregate.NotSpecified || col.Field == null || col.Field.DataTypeInfo == null)
                return mode;
            switch (col.Field.DataTypeInfo.DeclType)
            {
                case DataDeclarationType.CustomTransform:
                    break;
                case DataDeclarationType.Integer:
                case DataDeclarationType.Float:
                    break;
                case DataDeclarationType.DateTime:
                    if(mode == Aggregate.Average)
                        mode = Aggregate.NotSpecified;
                    break;
                case DataDeclarationType.Boolean:
                    if (mode != Aggregate.NotSpecified && mode != Aggregate.Count)
                        mode = Aggregate.Count;
                    break;
                case DataDeclarationType.Text:
                case DataDeclarationType.Char:
                case DataDeclarationType.Uuid:
                case DataDeclarationType.Enumerated:
                    if (mode == Aggregate.Sum || mode == Aggregate.Average)
                        mode = Aggregate.NotSpecified;
                    break;
                case DataDeclarationType.Byte:
                    break;
            }
            return mode;
        }

        public void DoQuery()
        {
            var preFields = _preProcessor.GetFields().ToArray();
            var columns = _config.Columns ?? Enumerable.Empty<TableColumn>();
            _allFields = columns.Select(n => _fetcher.GetMetaData(n.Field.RefID)).Concat(preFields).ToArray();
            _coords = columns.Select(ComputeCoordinates).ToArray();

            // reset query
            var timeframe = _fetcher.TimeFrame;
            // The time frame is read before Reset and reassigned afterwards when a time field is
            // set or the frame is a TimeFrame.
            _fetcher.Reset();
            // Preprocessor fields get a fresh Guid as their id and no aggregation.
            _fetcher.Fields = columns.Select(n => new QField { RefID = n.RefId, FieldRef = n.Field.RefID, Aggregation = GetCorrectedAggregate(n), IsHidden = n.IsHidden }).Concat(preFields.Select(n => new QField {RefID = Guid.NewGuid(), FieldRef = n.RefID, Aggregation = Aggregate.NotSpecified})).ToArray();
            if (ForcedMaxRows != null && ForcedMaxRows > 0)
            {
                int max = ForcedMaxRows.Value;
                // These defaults are written into the configuration itself, so a later run sees a
                // filter and a TopEntries limit even when none was configured.
                if (_config.Filter == null)
                    _config.Filter = new Filter();
                if (_config.Filter.Limit == null)
                    _config.Filter.Limit = new Limit { Mode = LimitMode.TopEntries};

                // The fetcher receives a clone, so narrowing the count below leaves the
                // configuration's limit unchanged.
                _fetcher.Filter = _config.Filter.Clone();
                if (_fetcher.Filter != null && _fetcher.Filter.Limit != null && _fetcher.Filter.Limit.Mode != LimitMode.TopPercent)
                {
                    // The limit is only tightened: with max 20, a count of 50 becomes 20 while 10
                    // stays 10. A null count is set to max, because comparing with null is false.
                    // TopPercent limits are left as they are.
                    if (max < _fetcher.Filter.Limit.Count || _fetcher.Filter.Limit.Count == null)
                    {
                        _fetcher.Filter.Limit.Count = max;
                        _fetcher.Filter.Limit.Mode = LimitMode.TopEntries;
                    }
                }
            }
            else
                _fetcher.Filter = _config.Filter;
            _fetcher.Sorting = _config.Sorts;
            _fetcher.SummarizeMode = _config.SummarizeMode;
            if (_config.TimeField != null && _config.TimeField.RefID != null)
            {
                _fetcher.TimeFields = new[] { _config.TimeField.RefID };
                if (timeframe is TimeFrame)
                    ((TimeFrame)timeframe).Reinitalize();
                _fetcher.TimeFrame = timeframe;
            }
            else
            {
                if (timeframe is TimeFrame)
                {
                    ((TimeFrame)timeframe).Reinitalize();
                    _fetcher.TimeFrame = timeframe;
                }
            }
            _fetcher.ProjectionDateTimeKind = DateTimeKind.Local;

            Table = _fetcher.Query();
            // delete rows over limit
            if (ForcedMaxRows != null && ForcedMaxRows > 0)
            {
                // With max 20 and 25 rows returned, the log reports 5. Delete is called on each
                // row from index 20 on, and AcceptChanges then commits the deletions.
                if (Table.Rows.Count > ForcedMaxRows.Value)
                {
                    _log.DebugFormat("We will remove {0} rows, because max allowed rows is {1}", Table.Rows.Count - ForcedMaxRows.Value, ForcedMaxRows.Value);
                    for (int i = ForcedMaxRows.Value; i < Table.Rows.Count; i++)
                    {
                        Table.Rows[i].Delete();
                    }
                    Table.AcceptChanges();
                }
            }
            // Runs last because it reads the result columns' types and appends columns after them.
            InitializeTransforms();
        }

        internal static bool IsTransformerCompatible(TableColumn col)
        {
            if(GetCorrectedAggregate(col) == Aggregate.Count)
            {
                return false;
            }

            return true;
        }

        private void InitializeTransforms()
        {
            for (int i = 0, cnt = _coords.Length; i < cnt; i++)
            {
                ColumnCoords coord = _coords[i];
                if (coord.Transformer != null)
                {
                    TableColumn col = _config.Columns[i];
                    Type[] numerics = coord.TransformerInputs_Y.Select(x => Table.Columns[x].DataType).ToArray();
                    // Without a declared output type, the output column takes the type of the
                    // column's own source value.
                    Type output = coord.Transformer.GetOuputType() ?? Table.Columns[coord.TransformerInputs_Y[0]].DataType;
                    // The delegate and the optional aggregator both receive the input types and
                    // positions. The aggregator is created only when the column's configured
                    // calculation, not the corrected one, is specified.
                    coord.HtmlTransformDelegate = coord.Transformer.GetTransformDelegate(numerics, coord.TransformerInputs_Y);
                    // create agreggator for html.
                    if (col.Summary != null && col.Summary.Calculation != Aggregate.NotSpecified)
                        coord.HtmlValueAggregator = coord.Transformer.GetAggregator(numerics, coord.TransformerInputs_Y, col.Summary.Calculation);

                    // create output columns
                    coord.HtmlOutput_Y = Table.Columns.Count;
                    // The output index is taken before Add, so it equals the new column's index:
                    // with 6 columns the new one is index 6, named converted-6.
                    Table.Columns.Add("converted-" + Table.Columns.Count, output);
                }
            }
        }

        /// <summary>
        /// Per-column positions in the result table, where the _Y members are column indexes.
        /// Inputs start with the column's own position. HtmlOutput_Y is that same position for
        /// untransformed columns and the appended output column for transformed ones.
        /// </summary>
        internal class ColumnCoords
        {
            public int[] TransformerInputs_Y { get; set; }
            public IDataTransformer Transformer { get; set; }
            public int HtmlOutput_Y { get; set; }
            public Func<object[], object> HtmlTransformDelegate { get; set; }
            public IDataAggregator HtmlValueAggregator { get; set; }
            public bool IsGroupByColumn { get; set; }
            public bool IsHiddenColumn { get; set; }
            public bool IsHTMLTagAllowed { get; set; }
            public Guid ColumnRef { get; set; }
        }

        /// <summary>
        /// Untransformed and Count columns point input and output at their own position. Otherwise
        /// the transformer's required properties are located after the column's own position. The
        /// output then stays OutputNotAddedYet until InitializeTransforms appends a column, and the
        /// lookup needs _allFields to be filled already.
        /// </summary>
        private ColumnCoords ComputeCoordinates(TableColumn col, int colN)
        {
            var ret = new ColumnCoords();
            ret.ColumnRef = col.RefId;
            var origColumn = colN;
            ret.IsHiddenColumn = col.IsHidden;
            ret.IsHTMLTagAllowed = col.IsHTMLTagsAllowed;
            if (string.IsNullOrWhiteSpace(col.TransformId) || !IsTransformerCompatible(col))
            {
                ret.TransformerInputs_Y = new[] { origColumn };
                ret.HtmlOutput_Y = origColumn;
                return ret;
            }
            // need to get transformer.
            var reference = _transforms.GetRef(col.TransformId);
            ret.Transformer = reference.TransformProvider;
            // transform source must be listed as the first columnRef used.
            var transformer = ret.Transformer;
            var span = transformer.GetRequiredProperties() ?? Enumerable.Empty<FieldRef>();
            ret.TransformerInputs_Y = new[] { origColumn }.Concat(span.Select(GetAuxField_Y)).ToArray();
            ret.HtmlOutput_Y = OutputNotAddedYet;
            return ret;
        }


        internal int GetColumnField_Y(FieldRef property)
        {
            return GetField_Y(property, false);
        }

        internal int GetAuxField_Y(FieldRef property)
        {
            return GetField_Y(property, true);
        }

        /// <summary>
        /// With last false the first matching field wins, and with last true the last one does. For
        /// the same reference, this prefers a preprocessor field over a configured column, since
        /// preprocessor fields come later. No match throws InvalidOperationException.
        /// </summary>
        private int GetField_Y(FieldRef property, bool last)
        {
            int ret = -1;
            for (int i = 0, cnt = _allFields.Length; i < cnt; i++)
            {
                if (_allFields[i].RefID == property)
                {
                    ret = i;
                    if (!last)
                        break;
                }
            }
            
            if (ret < 0)
                throw new InvalidOperationException(string.Format("Expected property '{0}' was not found in the predicted list of all fields.", property));
            return ret;
        }
    }
}
