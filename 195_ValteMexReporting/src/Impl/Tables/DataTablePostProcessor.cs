/*
 * Finishes a queried table for display: it makes sure the requester has a table, writes each
 * column's transform result back into every row, builds a tree of row groups from the configured
 * indent columns, and fills each group's aggregate values. The requester's Coords are indexed in
 * step with _config.Columns, so position i in either refers to the same column. PostProcess fixes
 * the order: groups are built from the rows after transforms are written, and aggregates walk the
 * Root tree that GenerateGroups sets.
 */
namespace ValteMex.Reporting.Impl.Tables;

using System;
using System.Linq;
using ValteMex.Reporting.Models.Tables;
using System.Data;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Data;

public class DataTablePostProcessor
{
    public DataTablePostProcessor(DataTableRequester requester, TableConfiguration config)
    {
        _requester = requester;
        _config = config;
    }

    public void PostProcess()
    {
        // The query runs only when no table has been loaded yet, so an already filled requester is
        // reused as is.
        if (_requester.Table == null) _requester.DoQuery();
        TransformValues();
        GenerateGroups();
        GenerateAggregates(true);
    }

    private void TransformValues()
    {
        var coords = _requester.Coords;
        // early exit if there are no transforms
        if (!_config.Columns.Select((o, n) => coords[n]).Any(x => x.Transformer != null)) return;

        foreach (DataRow row in _requester.Table.Rows)
        {
            for (int i = 0, n = _config.Columns.Length; i < n; i++)
            {
                var coord = coords[i];
                // Only columns with a transform delegate are rewritten; the delegate sees the
                // whole row and its result goes to the column's output position.
                if (coord.HtmlTransformDelegate != null)
                {
                    var x = coord.HtmlTransformDelegate(row.ItemArray);
                    row[coord.HtmlOutput_Y] = x;
                }
            }
        }
    }

    private void GenerateGroups()
    {
        Func<Guid, int> GetColumnOrd =
            colid =>
            {
                for (int i = 0, n = _config.Columns == null ? 0 : _config.Columns.Length; i < n; i++)
                {
                    if (_config.Columns[i].RefId == colid) return i;
                }

                return -1;
            };

        // Maps each indent entry to its output column position, keeping the configured order and
        // dropping entries whose ColumnId matches no column, e.g. indents on columns 2 and 0 give
        // [Coords[2].HtmlOutput_Y, Coords[0].HtmlOutput_Y].
        var indarray =
            (_config.Indents ?? Enumerable.Empty<TableIndentEntry>()).Select(x => GetColumnOrd(x.ColumnId)).Where(x => x >= 0).Select(x => _requester.Coords[x].HtmlOutput_Y).ToArray();

        // With no usable indents, all rows go into a single flat root group.
        if (indarray.Length < 1)
        {
            Root = new TableRowGroup(_requester.Table.Rows.Cast<ReportDataRow>());
            return;
        }
        else
        {
            Root = new TableRowGroup();
            Root.Add(indarray, _requester.Table.Rows.Cast<ReportDataRow>());
        }
    }

    public TableRowGroup Root { get; private set; }

    private void GenerateAggregates(bool Deep)
    {
        // Kept per column, nulls included, so that slot i of each group's Aggregates lines up with
        // column i; anyagg holds only the non-null ones that actually receive rows.
        _aggregators = _requester.Coords.Select(x => x.HtmlValueAggregator!).ToArray();
        var anyagg = _aggregators.Where(x => x != null).ToArray();
        if (anyagg.Length == 0) return;

        foreach (var agg in anyagg) agg.ResetState();
        GenerateAggregates(anyagg!, Root, Deep);
    }

    /// <summary>
    /// Each call brackets its work with PushState and MergeState on every aggregator, recording
    /// this group's current values before recursing into child groups and merging only after they
    /// return.
    /// </summary>
    private void GenerateAggregates(IDataAggregator[] aggs, TableRowGroup group, bool Deep)
    {

        foreach (var agg in aggs) agg.PushState();
        foreach (var row in group.Rows)
        {
            foreach (var agg in aggs)
            {
                agg.Include(row.ItemArray);
            }
        }

        var tempArray = new object?[_config.Columns!.Length];
        for (int i = 0, n = _config.Columns!.Length; i < n; i++)
        {
            var coord = _aggregators[i];
            if (coord != null) tempArray[i] = coord.CurrentValue(true);
        }
        group.Aggregates = tempArray;

        if (Deep)
        {
            foreach (var subgroup in group.ChildGroups.Values)
            {
                GenerateAggregates(aggs, subgroup, true);
            }
        }

        foreach (var agg in aggs) agg.MergeState();
    }

    private void FoldRowsByDate()
    {
    }

    private readonly DataTableRequester _requester;
    private readonly TableConfiguration _config;
    private IDataAggregator?[] _aggregators;
}
