/*
 * Turns a key selector into ordering and equality comparers, so objects are compared by a
 * projected key, for example assemblies by FullName in AssemblySourcedPluginManager; when no key
 * comparer is passed, the key type's default comparer is used.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace ValteMex.Pluggability
{
    internal class KeyComparer<TObject, TKey> : Comparer<TObject>
    {
        private readonly Func<TObject, TKey> getKey;
        private IComparer<TKey> keyComparer;
        public KeyComparer(Func<TObject, TKey> getKey, IComparer<TKey> keyComparer = null)
        {
            this.getKey = getKey ?? throw new ArgumentNullException(nameof(getKey));
            this.keyComparer = keyComparer ?? Comparer<TKey>.Default;
        }
        
        public override int Compare(TObject x, TObject y)
        {
            TKey xKey = getKey(x);
            TKey yKey = getKey(y);
            return keyComparer.Compare(xKey, yKey);
        }
    }

    /// <summary>
    /// Equals and GetHashCode both go through the same getKey, so objects with equal keys also get
    /// equal hash codes, which hash sets and dictionaries depend on.
    /// </summary>
    internal class KeyEqualityComparer<TObject, TKey> : EqualityComparer<TObject>
    {
        private readonly Func<TObject, TKey> getKey;
        private IEqualityComparer<TKey> keyComparer;
        public KeyEqualityComparer(Func<TObject, TKey> getKey, IEqualityComparer<TKey> keyComparer = null)
        {
            this.getKey = getKey ?? throw new ArgumentNullException(nameof(getKey));
            this.keyComparer = keyComparer ?? EqualityComparer<TKey>.Default;
        }

        public override bool Equals(TObject x, TObject y)
        {
            TKey xKey = getKey(x);
            TKey yKey = getKey(y);
            return keyComparer.Equals(xKey, yKey);
        }

        public override int GetHashCode(TObject obj)
        {
            TKey key = getKey(obj);
            return keyComparer.GetHashCode(key);
        }
    }
}
