/*
 * Wraps a set behind IReadOnlySet<T>, answering queries from the inner set and throwing
 * NotSupportedException from every mutating member. The sequence constructors copy into a new
 * HashSet with the given comparer, or the default one when it is null. The ISet constructor keeps
 * the passed set itself, so later changes made by its owner show through.
 */
namespace ValteMex.Orion.Feature.Client.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ReadOnlySet<T> : IReadOnlySet<T>
    {
        internal const string NotSupportedMessage = "ReadOnlySet<T> does not allow modifications.";

        private readonly ISet<T> _set;

        public ReadOnlySet(IEnumerable<T> enumerable) : this(enumerable, null)
        {
        }
        
        public ReadOnlySet(IEnumerable<T> enumerable, IEqualityComparer<T> comparer)
        {
            if (enumerable is null) 
                throw new ArgumentNullException(nameof(enumerable));

            // Duplicates under the comparer collapse here, so ["A", "a"] with a case-insensitive
            // comparer holds one element; that comparer also governs Contains and Overlaps.
            _set = new HashSet<T>(enumerable, comparer);
        }

        public ReadOnlySet(ISet<T> set)
        {
            // No copy is made, so this wrapper blocks writes only through itself.
            _set = set ?? throw new ArgumentNullException(nameof(set));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection<T>.Add(T item) => throw new NotSupportedException(NotSupportedMessage);

        public void ExceptWith(IEnumerable<T> other) => throw new NotSupportedException(NotSupportedMessage);

        public void IntersectWith(IEnumerable<T> other) => throw new NotSupportedException(NotSupportedMessage);

        public bool IsProperSubsetOf(IEnumerable<T> other) => _set.IsProperSubsetOf(other);

        public bool IsProperSupersetOf(IEnumerable<T> other) => _set.IsProperSupersetOf(other);

        public bool IsSubsetOf(IEnumerable<T> other) => _set.IsSubsetOf(other);

        public bool IsSupersetOf(IEnumerable<T> other) => _set.IsSupersetOf(other);

        public bool Overlaps(IEnumerable<T> other) => _set.Overlaps(other);

        public bool SetEquals(IEnumerable<T> other) => _set.SetEquals(other);

        public void SymmetricExceptWith(IEnumerable<T> other) => throw new NotSupportedException(NotSupportedMessage);

        public void UnionWith(IEnumerable<T> other) => throw new NotSupportedException(NotSupportedMessage);

        bool ISet<T>.Add(T item) => throw new NotSupportedException(NotSupportedMessage);

        public void Clear() => throw new NotSupportedException(NotSupportedMessage);

        public bool Contains(T item) => _set.Contains(item);

        /// <summary>
        /// CopyTo writes into the caller's array and leaves this set unchanged.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex) => _set.CopyTo(array, arrayIndex);

        public bool Remove(T item) => throw new NotSupportedException(NotSupportedMessage);

        /// <summary>
        /// Count is implemented explicitly for both interfaces, so it can be reached only through
        /// an interface reference.
        /// </summary>
        int ICollection<T>.Count => _set.Count;
        public bool IsReadOnly => true;
        int IReadOnlyCollection<T>.Count => _set.Count;
    }
}
