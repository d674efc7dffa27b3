/*
 * Produces a copy of a provider's options for logging, in which the values of sensitive-looking
 * keys are replaced by an asterisk.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Options;

namespace ValteMex.Administration.Common.Utils.Extensions
{
    public static class OptionsProviderExtensions
    {
        private static readonly List<string> valueNamesNotToLog = new List<string>
        {
            "password",
            "swid",
            "firstname",
            "lastname",
            "email",
            "zipcode",
            "phone",
            "company"
        };

        public static IDictionary<string, string> GetOptionsToLog(this IOptionsProvider optionsProvider)
        {
            // Matching is a substring test on the lowercased key, so "WebConsolePassword" and
            // "EmailAddress" are both masked. The new dictionary compares its keys
            // case-sensitively.
            return optionsProvider.Values
                .Select(kvp => valueNamesNotToLog.Any(value => kvp.Key.ToLower().Contains(value)) ? new KeyValuePair<string, string>(kvp.Key, "*") : kvp)
                .ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
