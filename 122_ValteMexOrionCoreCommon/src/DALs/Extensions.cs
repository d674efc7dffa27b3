/*
 * Deduplicates a sequence by key. Null items are skipped and the first item for a key is kept.
 * Each later item with that key is passed as chooseDelegate(newItem, current), and the returned
 * item replaces the current one. A null sequence gives an empty one; for example, A then B sharing
 * a key yield chooseDelegate(B, A).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common.DALs
{
    public static class Extensions
    {
        /// <summary>
        /// Chooses items from list while removing duplicates (grouping by specified key).
        /// </summary>
        public static IEnumerable<TItem> Choose<TItem, TKey>(this IEnumerable<TItem> items, Func<TItem, TKey> keyDelegate, Func<TItem, TItem, TItem> chooseDelegate)
        {
            if (items == null)
            {
                return Enumerable.Empty<TItem>();
            }

            var result = new Dictionary<TKey, TItem>();
            foreach (var item in items)
            {
                if (item != null)
                {
                    var key = keyDelegate(item);
                    if (result.ContainsKey(key))
                    {
                        result[key] = chooseDelegate(item, result[key]);
                    }
                    else
                    {
                        result.Add(key, item);
                    }
                }
            }

            return result.Values;
        }
    }
}
