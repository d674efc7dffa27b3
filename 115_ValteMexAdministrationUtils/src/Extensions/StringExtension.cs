/*
 * Adds string helpers that build a read-only SecureString, compare strings case-insensitively in
 * the invariant culture, and wrap a value in quote characters unless it already has them.
 */
using System;
using System.Security;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class StringExtension
    {
        /// <summary>
        /// Creates and initializes a SecureString instance.
        /// </summary>
        /// <returns>A secure string.</returns>
        public static SecureString ConvertIntoSecureString(this string input)
        {
            var secureIn = new SecureString();
            if (!string.IsNullOrEmpty(input))
            {
                foreach (char t in input)
                {
                    secureIn.AppendChar(t);
                }
            }

            // Null or empty input still returns a valid, empty SecureString. Because it is made
            // read-only, any later AppendChar call throws.
            secureIn.MakeReadOnly();
            return secureIn;
        }

        public static bool EqualsIgnoreCase(this string thisString, string compareString)
        {
            return string.Equals(thisString, compareString, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string Quoted(this string value, char quote = '\"')
        {
            if (value == null)
            {
                return null;
            }

            // already quoted string
            if (value.Length > 1 && value[0] == quote && value[value.Length - 1] == quote)
            {
                // Only strings of two or more characters count as already quoted. A lone quote
                // character therefore becomes three quote characters.
                return value;
            }

            return $"{quote}{value}{quote}";
        }
    }
}
