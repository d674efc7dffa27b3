/*
 * Treats the option as a switch whose presence alone means true, so even a value of false resolves
 * to true.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class KeyExistValueResolver : ValueResolverBase<bool>
    {
        protected override bool GetValue(string optionName, IDictionary<string, string> options)
        {
            return options.ContainsKey(optionName);
        }
    }
}
