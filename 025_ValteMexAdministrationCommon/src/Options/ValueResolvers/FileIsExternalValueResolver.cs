/*
 * Reports true only when the IsExternal application setting parses as true and some installer file
 * name, without its extension, differs exactly from both default names. ValteMex.Installer.exe
 * gives false, Acme.exe gives true, and no file keys at all gives false.
 */
using System.Configuration;
using System.Linq;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class FileIsExternalValueResolver : FileNameValueResolver
    {
        private readonly string[] DefaultFilenames = { "ValteMex.Offline.Installer", "ValteMex.Installer" };

        protected override bool GetValue(string optionName, System.Collections.Generic.IDictionary<string, string> options)
        {
            var defaultFileNameProduct = bool.TryParse(ConfigurationManager.AppSettings["IsExternal"], out bool value) && value;
            if (!defaultFileNameProduct)
            {
                return false;
            }
            return GetValue(optionName, options, x => !DefaultFilenames.Contains(x));
        }
    }
}
