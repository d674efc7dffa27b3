/*
 * Resolves a boolean option, returning false when the key is missing, the value is null, or the
 * text does not parse as true or false in any letter case.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class BooleanValueResolver : ValueResolverBase<bool>
    {
        protected override bool GetValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue(optionName, out var result);
            bool.TryParse(result, out var booleanResult);
            return booleanResult;
        }
    }
}
