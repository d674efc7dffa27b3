/*
 * Rewrites interface names with case-insensitive regular expressions. One overload applies a
 * single pattern to every match. The other picks one rule out of a nested dictionary of pattern
 * and replacement entries and applies only that rule.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValteMex.NTM.Common.Helpers
{
    public static class UIHelper
    {
        public static readonly string KeyPattern = "pattern";
        public static readonly string KeyReplaceValue = "replaceValue";

        public static string ReplaceInterfaceName(string text, string pattern, string replaceValue)
        {
            Regex smatch = new Regex(pattern, RegexOptions.IgnoreCase);
            return smatch.Replace(text, replaceValue);
        }

        public static string ReplaceInterfaceName(string text, Dictionary<string, Dictionary<string, string>> regexes)
        {
            if (regexes == null)
            {
                return text;
            }

            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Outer keys are ignored, inner dictionaries missing either key are skipped, and a
            // repeated pattern keeps the replacement met last.
            foreach (Dictionary<string, string> values in regexes.Select(i => i.Value))
            {
                if (values.TryGetValue(KeyPattern, out string pattern) && values.TryGetValue(KeyReplaceValue, out string replaceValue))
                {
                    dict[pattern] = replaceValue;
                }
            }
            
            // The longest pattern is tried first and the first match wins. For example, with "Gig"
            // and "Gi" both matching "Gig0/1", only the "Gig" rule is applied.
            foreach (KeyValuePair<string, string> item in dict.OrderByDescending(i => i.Key.Length))
            {
                Regex smatch = new Regex(item.Key, RegexOptions.IgnoreCase);
                if (smatch.IsMatch(text))
                {
                    return smatch.Replace(text, item.Value);
                }
            }
            // Reached when the rule set is empty or no pattern matches, so the text comes back
            // unchanged.
            return text;
        }
    }
}
