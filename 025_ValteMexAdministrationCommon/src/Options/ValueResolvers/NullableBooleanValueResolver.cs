/*
 * Resolves a three-state boolean: true or false when the value parses in any letter case, and null
 * when the key is missing or holds anything else.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class NullableBooleanValueResolver : ValueResolverBase<bool?>
    {
        protected override bool? GetValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue(optionName, out var result);
            return bool.TryParse(result, out var booleanResult) ? booleanResult : null;
        }
    }
}
