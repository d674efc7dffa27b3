using System;
using System.Collections.Generic;

namespace ValteMex.Data
{
    /// <summary>
    /// Interface for immutable associative map, where key unique is identifier
    /// </summary>
    /// <typeparam name="TKey">Key type</typeparam>
    /// <typeparam name="TValue">Value Type</typeparam>
    public interface IMap<in TKey, out TValue> : IEnumerable<TValue>
    {
        /// <summary>
        /// Check if map contains specified key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>True if map contains key, false otherwise</returns>
        bool ContainsKey(TKey key);

        /// <summary>
        /// The key indexor, returns value
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>value associated with this key</returns>
        TValue this[TKey key] { get; }

        /// <summary>
        /// Count of values in this map
        /// </summary>
        int Count { get; }
    }

    // XmlPathSegmentType is declared once, beside XmlPath in XmlPath.cs.
}
