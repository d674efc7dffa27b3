/*
 * Reports true when any installer file name, without its extension, has a dash-, underscore- or
 * space-separated part containing eval in any case, such as Acme-EVAL.
 */
using System.Linq;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class FileIsEvalValueResolver : FileNameValueResolver
    {
        protected override bool GetValue(string optionName, System.Collections.Generic.IDictionary<string, string> options)
        {
            return GetValue(optionName, options, 
                x => x.Split('_', '-', ' ').Any(p => p.IndexOf("eval", System.StringComparison.InvariantCultureIgnoreCase) != -1)
            );
        }
    }
}
