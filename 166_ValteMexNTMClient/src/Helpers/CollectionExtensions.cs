using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// Checks and conversions of lists, lookups, report views and grids.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// True for a missing or empty list.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// True for the default pair FirstOrDefault hands back when nothing matched.
        /// </summary>
        public static bool IsNull<TKey, TValue>(this KeyValuePair<TKey, TValue> pair)
        {
            return EqualityComparer<KeyValuePair<TKey, TValue>>.Default.Equals(pair, default(KeyValuePair<TKey, TValue>));
        }

        /// <summary>
        /// A view of the same table holding the rows where any column's text contains the value,
        /// ignoring case.
        /// </summary>
        public static DataView FilterByValue(this DataView view, string value)
        {
            var table = view.ToTable();
            var result = table.Clone();
            foreach (DataRow row in table.Rows)
            {
                if (row.ItemArray.Any(cell => cell != null && CultureInfo.CurrentCulture.CompareInfo.IndexOf(cell.ToString(), value, CompareOptions.IgnoreCase) >= 0))
                {
                    result.ImportRow(row);
                }
            }
            return result.DefaultView;
        }

        /// <summary>
        /// The visible columns' headers and the rows' cell texts as comma-separated lines, each
        /// field quoted with inner quotes doubled.
        /// </summary>
        public static string ToCsvString(this DataGridView grid)
        {
            var columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            var csv = new StringBuilder();
            csv.AppendLine(string.Join(",", columns.Select(c => Quote(c.HeaderText))));
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                csv.AppendLine(string.Join(",", columns.Select(c => Quote(row.Cells[c.Index].FormattedValue?.ToString()))));
            }
            return csv.ToString();
        }

        private static string Quote(string text)
        {
            return "\"" + (text ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
