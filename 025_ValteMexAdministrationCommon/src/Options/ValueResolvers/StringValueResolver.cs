/*
 * Returns the option's string, turning a missing key or null value into an empty string.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class StringValueResolver : ValueResolverBase<string>
    {
        protected override string GetValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue(optionName, out var value);
            return value ?? string.Empty;
        }
    }
}
