/*
 * Holds schema elements keyed by each element's Identity, so one can be found by name or by
 * position, and offers the keyed lookup through IMap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class SchemaElementInternalDictionary<T> : KeyedCollection<string, T>, IMap<string, T>
        where T : SchemaElement.InternalBase
    {

        /// <summary>
        /// With this constructor keys compare case-insensitively, so "Name" and "name" are the same
        /// key and adding both throws ArgumentException.
        /// </summary>
        public SchemaElementInternalDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        { }

        /// <summary>
        /// This constructor uses the base default, case-sensitive comparer, unlike the empty one; a
        /// repeated identity in other makes Add throw.
        /// </summary>
        public SchemaElementInternalDictionary(IEnumerable<T> other)
        {
            foreach (var item in other)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Scans in order with the collection's own comparer and returns the first matching
        /// position, or -1.
        /// </summary>
        public int IndexOf(string key)
        {
            int count = 0;
            foreach (var item in this.Items)
            {
                if (Comparer.Equals(GetKeyForItem(item), key))
                {
                    return count;
                }
                count++;
            }
            return -1;
        }

        protected override string GetKeyForItem(T item)
        {
            return item.Identity;
        }


        public bool ContainsKey(string key)
        {
            return Contains(key);
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException from the base indexer.
        /// </summary>
        T IMap<string, T>.this[string key]
        {
            get { return base[key]; }
        }
    }
}
