/*
 * Collects column values for a bulk update, grouped by entity key, and tracks every column touched
 * across all entities. Callers fill it through AddValues and then pass it to an update strategy.
 * The strategy reads Columns, Data, HasNullValues and GetIncompleteDataColumns to build its SQL.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public class BulkUpdatePayload<TKey>
    {
        public IList<string> Columns { get; } = new List<string>();
        public bool IsEmpty => Data.Count == 0;
        public bool HasNullValues { get; private set; }

        public IDictionary<TKey, IDictionary<string, object>> Data { get; } = new Dictionary<TKey, IDictionary<string, object>>();

        /// <summary>
        /// A second call with the same key merges into the existing row, and a repeated column
        /// overwrites the earlier value. Once HasNullValues is set it stays true, and Columns keeps
        /// first-seen order with no duplicates.
        /// </summary>
        public void AddValues(TKey entityId, IEnumerable<(string columnName, object value)> values)
        {
            IDictionary<string, object> row;
            if (!Data.TryGetValue(entityId, out row))
            {
                Data[entityId] = row = new Dictionary<string, object>();
            }
            foreach (var value in values)
            {
                var columnName = value.columnName;
                var val = value.value;
                if (val == null)
                    HasNullValues = true;
                row[columnName] = val;
                if (!Columns.Contains(columnName))
                    Columns.Add(columnName);
            }
        }

        /// <summary>
        /// Returns each column that at least one entity row lacks. For example, rows A with {X, Y}
        /// and B with {X} give {Y}.
        /// </summary>
        public HashSet<string> GetIncompleteDataColumns()
        {
            var incompleteDataColumns = new HashSet<string>();

            foreach (var col in Columns)
            {
                foreach (var entityDataRow in Data.Values)
                {
                    if (!entityDataRow.ContainsKey(col) && !incompleteDataColumns.Contains(col))
                    {
                        incompleteDataColumns.Add(col);
                    }
                }
            }

            return incompleteDataColumns;
        }
    }
}
