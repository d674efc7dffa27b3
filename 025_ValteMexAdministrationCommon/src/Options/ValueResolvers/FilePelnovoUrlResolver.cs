/*
 * Extracts an SWOURL value that is embedded as a key=value word in the installer file names under
 * INSTALLEREXE or OFFLINEEXE. It returns the first non-empty value found, or an empty string when
 * there is none.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class FilePelnovoUrlResolver : ValueResolverBase<string>
    {
        private readonly Log log = new Log();

        protected override string GetValue(string optionName, IDictionary<string, string> options)
        {
            var originalFileNames = options.Where(item => item.Key == "INSTALLEREXE" || item.Key == "OFFLINEEXE")
                .Select(option => option.Value);

            var pelnovoUrl = string.Empty;
            foreach (var originalFileName in originalFileNames)
            {
                pelnovoUrl = GetPelnovoUrl(originalFileName);

                if (!string.IsNullOrEmpty(pelnovoUrl))
                {
                    // Stopping at the first hit means a later file without SWOURL cannot overwrite
                    // it with an empty string.
                    break;
                }
            }

            log.Debug(string.IsNullOrWhiteSpace(pelnovoUrl) ? "SWOURL Not found in FilePelnovoUrlResolver" : "SWOURL found in FilePelnovoUrlResolver: " + pelnovoUrl);

            return pelnovoUrl;
        }

        private string GetPelnovoUrl(string file)
        {
            string fileName = Path.GetFileNameWithoutExtension(file);
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            // Example: Setup_swourl=abc_x splits into Setup, swourl=abc and x. Only swourl=abc has
            // exactly two parts around =, its key is uppercased, and abc is returned.
            var variables = fileName.Split('_',' ')
                .Select(x => x.Split('='))
                .Where(x => x.Length == 2)
                .ToDictionary(x => x.First().ToUpper(), x => x.Last());

            if (variables.Count > 0 && variables.ContainsKey("SWOURL"))
            {
                return variables["SWOURL"];
            }

            return string.Empty;
        }
    }
}
