/*
 * Estimates how many leading items of a string array or string dictionary fit within a character
 * limit when serialized as JSON. Each method starts from two bracket characters and adds one comma
 * between items plus each item's quoted length. It returns the index of the first item that would
 * exceed the limit, or the full count when all fit.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.LogMgmt.Contract.Utility
{
    public static class SerializationSizeHelper
    {
        private static readonly int CharactersOverheadForRecord = new[] { '{', '}' }.Length;

        public static int CountItemsThatFit(string[] stringArray, int maxSerializedCharacters)
        {
            if (stringArray == null)
            {
                return 0;
            }

            int charactersOverheadForStringField = new[] { '"', '"' }.Length;

            int serializedCharacterCount = CharactersOverheadForRecord;

            // Example: {"ab", "c"} with a limit of 10 counts 2, then 6, then 10, so both fit; with
            // a limit of 9 it returns 1.
            for (int i = 0; i < stringArray.Length; i++)
            {
                var value = stringArray[i];

                if (i > 0)
                {
                    // comma between items
                    serializedCharacterCount += 1;
                }

                serializedCharacterCount += value.Length + charactersOverheadForStringField;

                if (serializedCharacterCount > maxSerializedCharacters)
                {
                    return i;
                }
            }

            return stringArray.Length;
        }

        public static int CountItemsThatFit(Dictionary<string, string> dictionary, int maxSerializedCharacters)
        {
            if (dictionary == null)
            {
                return 0;
            }

            var charactersOverheadForKeyValue = new[] { '"', '"', ':', '"', '"' }.Length;
            var keys = dictionary.Keys.ToArray();

            var serializedCharacterCount = CharactersOverheadForRecord;

            for (var i = 0; i < keys.Length; i++)
            {
                var key = keys[i];

                if (i > 0)
                {
                    // comma between items
                    serializedCharacterCount += 1;
                }

                // Each entry adds the key and value lengths plus five characters for two pairs of
                // quotes and the colon.
                serializedCharacterCount += key.Length + dictionary[key].Length + charactersOverheadForKeyValue;

                if (serializedCharacterCount > maxSerializedCharacters)
                {
                    return i;
                }
            }

            // All entries fit, so the full count is returned; an empty dictionary gives 0.
            return dictionary.Count;
        }
    }
}
