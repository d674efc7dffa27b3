namespace ValteMex.Reporting.Impl.Tables;

using System.Collections.Generic;
using System.Linq;
using ValteMex.Reporting.Models.Tables;

/// <summary>
/// A node of the indent tree of a table: rows are grouped by the value of each indent column in
/// turn. Child groups keep the order in which their first row came; only the deepest groups hold rows.
/// </summary>
public class TableRowGroup
{
    public TableRowGroup()
    {
        Rows = new List<ReportDataRow>();
        ChildGroups = new Dictionary<object, TableRowGroup>();
    }

    public TableRowGroup(IEnumerable<ReportDataRow> rows) : this()
    {
        Rows.AddRange(rows);
    }

    public List<ReportDataRow> Rows { get; }

    public Dictionary<object, TableRowGroup> ChildGroups { get; }

    /// <summary>
    /// Per column, the aggregate of this group's own rows; null for a column without an
    /// aggregator, and null as a whole when the table has none.
    /// </summary>
    public object[] Aggregates { get; set; }

    /// <summary>
    /// Files the rows under child groups keyed by the value in column indentColumns[0], then
    /// below them by indentColumns[1], and so on.
    /// </summary>
    public void Add(int[] indentColumns, IEnumerable<ReportDataRow> rows)
    {
        foreach (var row in rows)
        {
            var group = this;
            foreach (var column in indentColumns)
            {
                var key = row[column];
                if (!group.ChildGroups.TryGetValue(key, out var child))
                {
                    child = new TableRowGroup();
                    group.ChildGroups.Add(key, child);
                }
                group = child;
            }
            group.Rows.Add(row);
        }
    }
}
