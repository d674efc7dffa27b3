/*
 * Builds a DevFlags value from entries separated by | or commas, returning DevFlags.None rather
 * than null when nothing usable is supplied.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class DevFlagsValueResolver : IValueResolver
    {
        public object ResolveValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue(optionName, out var flags);
            if (string.IsNullOrEmpty(flags))
            {
                return DevFlags.None;
            }

            var splitted = flags.Split('|', ',');
            DevFlags? resultFlags = null;
            foreach (var flag in splitted)
            {
                // Each trimmed entry is parsed ignoring case and ORed into the result, and unknown
                // names are skipped. Enum.TryParse also accepts numbers, so "2" adds the value 2
                // even without a matching member.
                if (Enum.TryParse<DevFlags>(flag.Trim(), true, out var parsed))
                {
                    resultFlags = resultFlags.HasValue ? resultFlags.Value | parsed : parsed;
                }
            }
            return resultFlags ?? DevFlags.None;
        }
    }
}
