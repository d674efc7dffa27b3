/*
 * Reports true when any installer file name, without its extension, has a dash-, underscore- or
 * space-separated part containing EOC in any case, such as Acme_eoc.
 */
using System.Linq;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class FileShouldEocBeInstalledResolver : FileNameValueResolver
    {
        protected override bool GetValue(string optionName, System.Collections.Generic.IDictionary<string, string> options)
        {
            return GetValue(optionName, options, 
                x => x.Split('_', '-', ' ').Any(p => p.IndexOf("EOC", System.StringComparison.InvariantCultureIgnoreCase) != -1)
            );
        }
    }
}
