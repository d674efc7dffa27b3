/*
 * Resolves a switch that may carry a value. A missing key gives false, and a present key with a
 * null or empty value gives true. Any other value is parsed as a boolean, so false gives false and
 * unparsable text such as yes also gives false.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class KeyExistsBooleanValueResolver : ValueResolverBase<bool>
    {
        protected override bool GetValue(string optionName, IDictionary<string, string> options)
        {
            bool result = false;
            if (options.TryGetValue(optionName, out var optionValue))
            {
                if (string.IsNullOrEmpty(optionValue))
                {
                    result = true;
                }
                else
                {
                    bool.TryParse(optionValue, out result);
                }
            }

            return result;
        }
    }
}
