/*
 * Parses command-line arguments such as -key=value into option values whose keys compare
 * case-insensitively, then stores a rebuilt argument line under _originalArgs_.
 */
using System;
using System.Linq;

namespace ValteMex.Administration.Common.Options
{
    public class CommandLineOptions : OptionsProviderBase
    {
        public CommandLineOptions(string[] args)
        {
            // Keys that repeat, compared without regard to case, keep the value from their last
            // occurrence.
            this.Values = args
                .Select(a =>
                {
                    // Leading dashes and slashes are removed, and the value is the text after the
                    // first '='. "/Stage=ci=x" gives key Stage and value "ci=x", while a bare
                    // "-quiet" gets an empty value.
                    var trimmedOption = a.TrimStart('-', '/', '\\');
                    var separatorIndex = trimmedOption.IndexOf('=');
                    var key = separatorIndex < 0 ? trimmedOption : trimmedOption.Substring(0, separatorIndex);
                    var value = separatorIndex < 0 ? string.Empty : trimmedOption.Substring(separatorIndex + 1);

                    return new { key, value };
                })
                .GroupBy(x => x.key, x => x.value, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(x => x.Key, x => x.Last(), StringComparer.OrdinalIgnoreCase);

            this.Values["_originalArgs_"] = string.Join(" ", this.Values.Select(v =>
            {
                var line = "-" + v.Key;
                if (!string.IsNullOrEmpty(v.Value))
                {
                    line += "=\"" + v.Value + '"';
                }

                return line;
            }));
        }
    }
}
