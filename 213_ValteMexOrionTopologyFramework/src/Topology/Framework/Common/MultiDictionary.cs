using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Topology.Framework.Common.Collections
{
    /// <summary>
    /// Several values per key, kept in the order they were added.
    /// </summary>
    public class MultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> items = new Dictionary<TKey, List<TValue>>();

        /// <summary>
        /// A null key or value is not added.
        /// </summary>
        public void AddWithNullCheck(TKey key, TValue value)
        {
            if (key == null || value == null)
            {
                return;
            }

            List<TValue> values;
            if (!items.TryGetValue(key, out values))
            {
                values = new List<TValue>();
                items.Add(key, values);
            }

            values.Add(value);
        }

        public IEnumerable<TValue> this[TKey key]
        {
            get
            {
                List<TValue> values;
                return items.TryGetValue(key, out values) ? values.ToList() : new List<TValue>();
            }
        }

        public IEnumerable<KeyValuePair<TKey, TValue>> EnumeratePairs()
        {
            return items.SelectMany(p => p.Value.Select(v => new KeyValuePair<TKey, TValue>(p.Key, v)));
        }
    }
}
