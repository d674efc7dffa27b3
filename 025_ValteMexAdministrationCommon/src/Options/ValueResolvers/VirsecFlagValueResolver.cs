/*
 * Resolves the flag as a boolean that is true when the option is absent.
 */
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    public class VirsecFlagValueResolver : ValueResolverBase<bool>
    {
        private readonly Log log = new Log();

        protected override bool GetValue(string optionName, IDictionary<string, string> options)
        {
            // No key means the flag is on by default.
            if (!options.TryGetValue(optionName, out var value))
            {
                return true;
            }

            // A present value that does not parse gives false, e.g. "yes"; parsing ignores case,
            // so "TRUE" gives true.
            var virsecFlag = bool.TryParse(value, out var result) && result;
            log.Debug($@"IsVirsecEnabled is set to: {value}. VirsecFlagValueResolver result: {virsecFlag}");

            return virsecFlag;
        }
    }
}
