/*
 * Resolves an optional integer, giving null when the key is missing, the text is not a number, or
 * the number overflows int, such as 3000000000.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class IntegerValueResolver : ValueResolverBase<int?>
    {
        protected override int? GetValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue(optionName, out var result);
            return int.TryParse(result, out var integerResult) ? integerResult : null;
        }
    }
}
