/*
 * Walks nested string-keyed dictionaries one key at a time and returns the value at the end of the
 * path, or the fallback once a level is missing or isn't a dictionary.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.ServiceDirectory
{
    internal static class DictionaryExtensions
    {
        public static object GetOrDefault(this IReadOnlyDictionary<string, object> dictionary, object defaultValue,
            params string[] keys)
        {
            object current = dictionary;
            foreach (var key in keys)
            {
                // Each key is looked up in the value the previous key produced.
                dictionary = current as IReadOnlyDictionary<string, object>;
                if (dictionary == null)
                    return defaultValue;
                if (!dictionary.TryGetValue(key, out current))
                    return defaultValue;
            }

            // With no keys, the dictionary itself is returned.
            return current;
        }
    }
}
