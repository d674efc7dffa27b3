using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValteMex.NTM.Common.Helpers
{
    /// <summary>
    /// Text shortening and cleaning for labels and exported text.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// The text cut to at most maxLength characters, the cut marked with "...".
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value) || maxLength <= 0 || value.Length <= maxLength)
            {
                return value;
            }
            return value.Substring(0, maxLength) + "...";
        }

        /// <summary>
        /// The text without control characters, which XML text cannot hold.
        /// </summary>
        public static string ExcludeSpecialCharacters(this string value)
        {
            return value == null ? null : new string(value.Where(c => !char.IsControl(c)).ToArray());
        }

        /// <summary>
        /// An interface name shortened by the configured rules: every pattern of every group is
        /// replaced by its replacement, in the configured order.
        /// </summary>
        public static string ReplaceInterfaceName(this string interfaceName, Dictionary<string, Dictionary<string, string>> regexes)
        {
            if (string.IsNullOrEmpty(interfaceName) || regexes == null)
            {
                return interfaceName;
            }
            foreach (var rule in regexes.Values.Where(r => r != null).SelectMany(r => r))
            {
                interfaceName = Regex.Replace(interfaceName, rule.Key, rule.Value ?? string.Empty);
            }
            return interfaceName;
        }
    }
}
