/*
 * Presents two dictionaries as one view. Reads look in the primary first and then in the
 * secondary. Every change goes to the primary alone: Add, both Remove overloads, Clear and the
 * indexer setter. Enumeration yields every primary pair, then each secondary pair whose key the
 * primary lacks. Count, CopyTo and the Keys and Values views are all built from that merged
 * sequence and recomputed on each use. KeyCollection and ValueCollection are read-only live views
 * over the wrapper and throw NotSupportedException on mutation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// Represents a virtual joined union of two dictionaries where one is considered primary and other secondary.
    /// If both dictionaries contain same key, primary value overrides secondary
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Currently suppressed because it's temporarily elevated from level 3 to level 2 as part of expanding the rule.")]
    internal class MultiDictionaryWrapper<TK, TV> : IDictionary<TK, TV>
    {
        /// <summary>
        /// Wins on reads and receives every write.
        /// </summary>
        private readonly IDictionary<TK, TV> _primary;
        /// <summary>
        /// Only read from here; its entries show through wherever the primary lacks the key.
        /// </summary>
        private readonly IDictionary<TK, TV> _secondary;

        public MultiDictionaryWrapper(IDictionary<TK, TV> primary, IDictionary<TK, TV> secondary)
        {
            ArgumentCheck.NotNull(primary, "primary");
            ArgumentCheck.NotNull(secondary, "secondary");
            this._primary = primary;
            this._secondary = secondary;
        }

        public IEnumerator<KeyValuePair<TK, TV>> GetEnumerator()
        {
            foreach (var kvp in this._primary)
            {
                yield return kvp;
            }
            // With primary {a:1} and secondary {a:2, b:3}, the output is a:1 and then b:3; a:2
            // stays hidden because the primary has key a.
            foreach (var kvp in this._secondary.Where(p => !this._primary.ContainsKey(p.Key)))
            {
                yield return kvp;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void Add(KeyValuePair<TK, TV> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            // Only the primary is emptied, so the secondary's entries become visible afterwards
            // and Count can stay above zero.
            this._primary.Clear();
        }

        public bool Contains(KeyValuePair<TK, TV> item)
        {
            // Each dictionary is tested on its own. In the example above Contains(a:2) is true,
            // even though enumeration shows a:1 for key a.
            return this._primary.Contains(item) || this._secondary.Contains(item);
        }

        public void CopyTo(KeyValuePair<TK, TV>[] array, int arrayIndex)
        {
            ArgumentCheck.NotNull(array, "array");
            // An arrayIndex equal to the length is accepted here; the space check below then
            // passes only when Count is 0.
            if (arrayIndex < 0 || arrayIndex > array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            // With a length of 5 and an index of 3, at most 2 merged pairs fit; 3 throws before
            // anything is written.
            if (array.Length - arrayIndex < this.Count)
            {
                throw new ArgumentException("Array not large enough");
            }

            int i = arrayIndex;
            foreach (var kvp in Items)
            {
                array[i] = kvp;
                i++;
            }
        }

        public bool Remove(KeyValuePair<TK, TV> item)
        {
            // Removes the exact pair from the primary only. A pair held only in the secondary
            // returns false and stays visible.
            return ((ICollection<KeyValuePair<TK, TV>>)this._primary).Remove(item);
        }

        private IEnumerable<KeyValuePair<TK, TV>> Items
        {
            get
            {
                foreach (var kvp in this._primary)
                {
                    yield return kvp;
                }
                foreach (var kvp in this._secondary.Where(p => !this._primary.ContainsKey(p.Key)))
                {
                    yield return kvp;
                }
            }
        }

        public int Count
        {
            // Walks the merged sequence on every call, so the cost grows with both dictionaries,
            // plus one primary lookup for each secondary entry.
            get { return Items.Count(); }
        }

        public bool IsReadOnly
        {
            // Follows the primary only, because every write goes there.
            get { return this._primary.IsReadOnly; }
        }

        public bool ContainsKey(TK key)
        {
            // Can be true for a key that only the secondary holds, which Remove cannot take away.
            return this._primary.ContainsKey(key) || this._secondary.ContainsKey(key);
        }

        public void Add(TK key, TV value)
        {
            // A key that exists only in the secondary is accepted and from then on shadows the
            // secondary's value; duplicates within the primary behave as the primary does.
            this._primary.Add(key, value);
        }

        public bool Remove(TK key)
        {
            // Removing a primary key uncovers any secondary value under the same key, so
            // ContainsKey can stay true afterwards.
            return this._primary.Remove(key);
        }

        public bool TryGetValue(TK key, out TV value)
        {
            // The secondary is asked only when the primary misses, so a primary value always wins.
            // When both miss, the result is false and value holds whatever the secondary set,
            // which is default(TV) for the standard Dictionary.
            return this._primary.TryGetValue(key, out value) || this._secondary.TryGetValue(key, out value);
        }

        public TV this[TK key]
        {
            get
            {
                TV val;
                // A missing key returns the out value instead of throwing, for example default(TV)
                // with standard dictionaries.
                this.TryGetValue(key, out val);
                return val;
            }
            // Writes to the primary, adding or replacing the entry there and shadowing any
            // secondary value for that key.
            set { this._primary[key] = value; }
        }

        /// <summary>
        /// Each call builds a new view, but the view reads the wrapper live, so it reflects later
        /// changes.
        /// </summary>
        public ICollection<TK> Keys { get { return new KeyCollection(this); } }

        public ICollection<TV> Values { get { return new ValueCollection(this); } }

        private IEnumerable<TK> KeyEnumerator
        {
            get
            {
                // Keys follow the merged order, each key once, because shadowed secondary pairs
                // are filtered out.
                return Items.Select(p => p.Key);
            }
        }

        private IEnumerable<TV> ValueEnumerator
        {
            get
            {
                // Values follow the merged order; secondary values hidden by a primary key are
                // left out.
                return Items.Select(p => p.Value);
            }
        }

        private sealed class KeyCollection : ICollection<TK>, ICollection, IReadOnlyCollection<TK>
        {
            private readonly MultiDictionaryWrapper<TK, TV> _dictionary;

            public KeyCollection(MultiDictionaryWrapper<TK, TV> dictionary)
            {
                ArgumentCheck.NotNull(dictionary, "dictionary");
                this._dictionary = dictionary;
            }

            public void CopyTo(TK[] array, int index)
            {
                ArgumentCheck.NotNull(array, "array");
                if (index < 0 || index > array.Length)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                if ((array.Length - index) < this._dictionary.Count)
                {
                    throw new ArgumentException("Array not large enough");
                }
                // Fills the array in merged order from index onward; the checks above guarantee
                // there is room.
                foreach (var item in _dictionary.KeyEnumerator)
                {
                    array[index] = item;
                    index++;
                }
            }

            public int Count
            {
                get { return this._dictionary.Count; }
            }

            bool ICollection<TK>.IsReadOnly
            {
                get { return true; }
            }

            void ICollection<TK>.Add(TK item)
            {
                throw new NotSupportedException();
            }

            void ICollection<TK>.Clear()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Goes through the wrapper's ContainsKey, so keys from either dictionary count.
            /// </summary>
            bool ICollection<TK>.Contains(TK item)
            {
                return this._dictionary.ContainsKey(item);
            }

            bool ICollection<TK>.Remove(TK item)
            {
                throw new NotSupportedException();
            }

            IEnumerator<TK> IEnumerable<TK>.GetEnumerator()
            {
                return this._dictionary.KeyEnumerator.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this._dictionary.KeyEnumerator.GetEnumerator();
            }

            void ICollection.CopyTo(Array array, int index)
            {
                ArgumentCheck.NotNull(array, "array");
                if (index < 0 || index > array.Length)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                if (array.Length - index < this._dictionary.Count)
                {
                    throw new ArgumentOutOfRangeException("index", "Array with offset is too small");
                }

                // A TK[] array takes the typed path. Any other array must be object[] and is
                // filled element by element; every other array type is rejected.
                TK[] tArray = array as TK[];
                if (tArray != null)
                {
                    CopyTo(tArray, index);
                    return;
                }

                object[] objArray = array as object[];
                if (objArray == null)
                {
                    throw new ArgumentException("Invalid array type", "array");
                }

                try
                {
                    int i = index;
                    foreach (var item in this._dictionary.KeyEnumerator)
                    {
                        objArray[i] = item;
                        i++;
                    }
                }
                catch (ArrayTypeMismatchException)
                {
                    // A key whose type the array cannot store raises ArrayTypeMismatchException,
                    // which is reported as an ArgumentException on array.
                    throw new ArgumentException("Array type mismatch", "array");
                }
            }

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                get { return ((ICollection)this._dictionary).SyncRoot; }
            }
        }

        private sealed class ValueCollection : ICollection<TV>, ICollection, IReadOnlyCollection<TV>
        {
            private MultiDictionaryWrapper<TK, TV> _dictionary;

            public ValueCollection(MultiDictionaryWrapper<TK, TV> dictionary)
            {
                ArgumentCheck.NotNull(dictionary, "dictionary");
                this._dictionary = dictionary;
            }

            public void CopyTo(TV[] array, int index)
            {
                ArgumentCheck.NotNull(array, "array");
                if (index < 0 || index > array.Length)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                if ((array.Length - index) < this._dictionary.Count)
                {
                    throw new ArgumentException("Array not large enough");
                }

                foreach (var item in _dictionary.ValueEnumerator)
                {
                    array[index] = item;
                    index++;
                }
            }

            public int Count
            {
                get { return this._dictionary.Count; }
            }

            bool ICollection<TV>.IsReadOnly
            {
                get { return true; }
            }

            void ICollection<TV>.Add(TV item)
            {
                throw new NotSupportedException();
            }

            void ICollection<TV>.Clear()
            {
                throw new NotSupportedException();
            }

            bool ICollection<TV>.Contains(TV item)
            {
                // Searches each dictionary's values separately, so a secondary value hidden by a
                // primary key still counts as contained, even though enumeration never yields it.
                return this._dictionary._primary.Values.Contains(item) || this._dictionary._secondary.Values.Contains(item);
            }

            bool ICollection<TV>.Remove(TV item)
            {
                throw new NotSupportedException();
            }

            IEnumerator<TV> IEnumerable<TV>.GetEnumerator()
            {
                return this._dictionary.ValueEnumerator.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this._dictionary.ValueEnumerator.GetEnumerator();
            }

            void ICollection.CopyTo(Array array, int index)
            {
                ArgumentCheck.NotNull(array, "array");
                if (index < 0 || index > array.Length)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                if (array.Length - index < this._dictionary.Count)
                {
                    throw new ArgumentOutOfRangeException("index", "Array with offset is too small");
                }

                // Same dispatch as for keys: a TV[] array takes the typed path, an object[] is
                // filled one element at a time, and other arrays are rejected.
                TV[] tArray = array as TV[];
                if (tArray != null)
                {
                    CopyTo(tArray, index);
                    return;
                }

                object[] objArray = array as object[];
                if (objArray == null)
                {
                    throw new ArgumentException("Invalid array type", "array");
                }

                try
                {
                    int i = index;
                    foreach (var item in this._dictionary.ValueEnumerator)
                    {
                        objArray[i] = item;
                        i++;
                    }
                }
                catch (ArrayTypeMismatchException)
                {
                    // A value whose type the array cannot store is reported as an
                    // ArgumentException on array.
                    throw new ArgumentException("Array type mismatch", "array");
                }
            }

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                get { return ((ICollection)this._dictionary).SyncRoot; }
            }
        }
    }
}
