using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Packaging.Core.Utility
{
    /// <summary>
    /// Extracts MSBuild-style /p:Name=Value (or \p:Name=Value) properties from command-line
    /// arguments into a dictionary.
    /// </summary>
    public sealed class ParameterParser
    {
        public Dictionary<string, string> FindProperties(string[] args)
        {
            // The prefix match is case-sensitive; other arguments are ignored.
            IEnumerable<string> arguments = args.Where(item => item.StartsWith("\\p:") || item.StartsWith("/p:"));
            var propertyParameters = new Dictionary<string, string>();
            foreach (var argument in arguments)
            {
                int equalsPosition = argument.IndexOf('=');
                if (equalsPosition >= 0)
                {
                    // The name runs from after the three-character prefix to the first '='. For
                    // example, "/p:Config=Release=x" gives the name "Config" and the value
                    // "Release=x". Arguments with no '=' or an empty name are skipped.
                    string propertyName = argument.Substring(3, equalsPosition - 3);
                    if (propertyName.Length > 0)
                    {
                        string propertyValue = argument.Substring(equalsPosition + 1);
                        // Add throws ArgumentException if the same property name appears twice.
                        propertyParameters.Add(propertyName, propertyValue);
                    }
                }
            }

            return propertyParameters;
        }
    }
}
