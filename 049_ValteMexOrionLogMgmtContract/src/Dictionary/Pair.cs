/*
 * Immutable pair implementing IPair; StringDictionary uses the KeyValuePair constructor to wrap
 * each entry while enumerating.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Dictionary
{
    public class Pair<TKey, TValue> : IPair<TKey, TValue>
    {
        public Pair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public Pair(KeyValuePair<TKey, TValue> item)
            : this(item.Key, item.Value)
        {
        }

        public TKey Key { get; }
        public TValue Value { get; }

        public override string ToString()
        {
            // Builds text such as "[host,5]" from key "host" and value 5; a null key or value
            // leaves its slot empty.
            return "[" + Key + "," + Value + "]";
        }
    }
}
