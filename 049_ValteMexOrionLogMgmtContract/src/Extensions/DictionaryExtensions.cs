using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.Contract.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.LogMgmt.Contract.Extensions
{
    public static class DictionaryExtensions
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Checks how many dictionary items fit in the maxSerializedBytes, returning what fits from front to back in the dictionary and then returns the truncated dictionary.
        /// If exceptions occur, returns the dictionary unchanged.
        /// </summary>
        /// <returns>Dictionary with truncated list of key/value pairs.</returns>
        public static Dictionary<string, string> Truncate(this Dictionary<string, string> dictionary, int maxSerializedBytes)
        {
            try
            {
                if (dictionary == null)
                {
                    //nothing to do here
                    return null;
                }
                // The helper decides how many leading entries fit in maxSerializedBytes.
                var maxStringDictionaryItems = SerializationSizeHelper.CountItemsThatFit(dictionary, maxSerializedBytes);

                // When everything fits, the same instance is returned and no copy is made.
                // Otherwise a new dictionary holds the first N entries in enumeration order. That
                // order matches insertion order only for a dictionary that has never had an entry
                // removed.
                return maxStringDictionaryItems >= dictionary.Count
                    ? dictionary
                    : dictionary
                        .Take(maxStringDictionaryItems)
                        .ToDictionary(np => np.Key, np => np.Value);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the caller gets back the untruncated
                // dictionary.
                Log.Error($"{nameof(DictionaryExtensions)}.{nameof(Truncate)} failed", e);
            }

            return dictionary;
        }
    }
}
