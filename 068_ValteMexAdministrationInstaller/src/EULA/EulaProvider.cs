/*
 * Returns the license agreement HTML for a culture. It reads a string resource named from the
 * language code, falls back to the English resource when that one is missing or empty, and
 * rewrites the HTML before returning it.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.Utils.Resources;

namespace ValteMex.Administration.Installer.EULA
{
    public class EulaProvider : IEulaProvider
    {
        private const string EulaResourceTemplate = "ValteMexGeneralEula_{0}";

        private static readonly string defaultEulaResourceTemplate =
            string.Format(EulaResourceTemplate, "en");
        
        private readonly IResourceProvider resourceProvider;
       
        public EulaProvider(IResourceProvider resourceProvider)
        {
            Require.NotNull(resourceProvider, "resourceProvider");
            this.resourceProvider = resourceProvider;
        }

        public string GetEula(CultureInfo cultureInfo)
        {
            Require.NotNull(cultureInfo, "cultureInfo");
            // Only the two-letter language is used, so "de-AT" and "de-DE" both look up
            // ValteMexGeneralEula_de.
            var eulaForCulture = string.Format(EulaResourceTemplate, cultureInfo.TwoLetterISOLanguageName.ToLowerInvariant());
            var eula = resourceProvider.GetStringOrNull(eulaForCulture);
            // Null or empty both trigger the English fallback.
            if (string.IsNullOrEmpty(eula))
            {
                eula = resourceProvider.GetStringOrNull(defaultEulaResourceTemplate);
            }
            return FixHtml(eula);
        }

        /// <summary>
        /// Applies three replacements in order. It removes a title element that sits on one line.
        /// It unwraps anchors that start with a name attribute, so &lt;a
        /// name="x"&gt;Terms&lt;/a&gt; becomes Terms. It adds target="_blank" to anchors whose href
        /// starts with http, so those links open in a new window.
        /// </summary>
        private string FixHtml(string eula)
        {
            var eula1 = Regex.Replace(eula, "<title>.*</title>", string.Empty);
            var eula2 = Regex.Replace(eula1, "<a\\s+name.*?>(.*?)</a>", "$1", RegexOptions.Singleline);
            return Regex.Replace(eula2, "(<a\\s+href=\"http.*?\")", "$1 target=\"_blank\"", RegexOptions.Singleline);
        }

    }
}
