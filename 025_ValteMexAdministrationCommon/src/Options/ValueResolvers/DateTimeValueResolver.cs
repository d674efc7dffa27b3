/*
 * Resolves a date and time option parsed with the current culture. It returns DateTime.MaxValue
 * when the key is missing or the text does not parse, and logs only values that parsed.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class DateTimeValueResolver : ValueResolverBase<DateTime>
    {
        private readonly Log log = new Log();

        protected override DateTime GetValue(string optionName, IDictionary<string, string> options)
        {
            if (!options.TryGetValue(optionName, out var timeMachineOption) || !DateTime.TryParse(timeMachineOption, out var result))
            {
                return DateTime.MaxValue;
            }

            log.Info($"Using TimeMachine value {result}");
            return result;
        }
    }
}
