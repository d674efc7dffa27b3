/*
 * Passes the option's text through unchanged, including empty or whitespace strings, and gives
 * null only when the key is missing.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class NullableStringValueResolver : ValueResolverBase<string>
    {
        protected override string GetValue(string optionName, IDictionary<string, string> options)
        {
            if (!options.TryGetValue(optionName, out var value))
            {
                return null;
            }

            return value;
        }
    }
}
