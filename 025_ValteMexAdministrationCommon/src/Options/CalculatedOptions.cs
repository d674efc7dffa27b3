/*
 * Derives three options from already-merged source options and the app config: autoUpdate, BitsURI
 * and an optional ShowBuildNumbers flag. Each value comes from a private helper that compares the
 * catalog stage against the ci and stable stage names, ignoring case.
 */
using System.Configuration;
using System.Linq;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.Common.Options
{
    /// <summary>
    /// Options to be calculated based on some source options.
    /// </summary>
    public class CalculatedOptions : OptionsProviderBase
    {
        private readonly string CI_Stage = "ci";
        private readonly string Stable_Stage = "stable";

        public CalculatedOptions(Options sourceOptions)
        {
            this.Values["autoUpdate"] = ShouldAutoUpdate(sourceOptions);
            this.Values["BitsURI"] = CalculateBitsUri(sourceOptions);

            if (ShouldShowBuildNumbers(sourceOptions))
            {
                // Only the presence of this key matters, so an empty string switches the flag on;
                // in any other case the key stays absent.
                this.Values["ShowBuildNumbers"] = string.Empty;
            }
        }

        private bool ShouldShowBuildNumbers(Options sourceOptions)
        {
            string[] stagesWithVisibleBuildNumbers =
            {
                CI_Stage,
                Stable_Stage
            };

            return sourceOptions.Values.ContainsKey("ShowBuildNumbers")
                   || IsExpectedStage(sourceOptions.CatalogStage, stagesWithVisibleBuildNumbers);

        }

        private string ShouldAutoUpdate(Options sourceOptions)
        {
            if (!sourceOptions.Values.TryGetValue("autoUpdate", out string value))
            {
                // An explicit autoUpdate value wins; if there is none, the value is "True" for
                // every stage except ci, so a ci catalog stage gives "False".
                value = (!IsExpectedStage(sourceOptions.CatalogStage, CI_Stage)).ToString();
            }

            return value;
        }

        private string CalculateBitsUri(Options sourceOptions)
        {
            // BitsURI is only set for the ci stage, which is detected from the source options or
            // from appSettings. The source value is preferred, with the
            // ProductCatalogWebApiHost_CI setting as the fallback, and any other stage yields an
            // empty string.
            if ((IsExpectedStage(sourceOptions.CatalogStage, CI_Stage)) || IsExpectedStage(ConfigurationManager.AppSettings["CatalogStage"], CI_Stage))
            {
                if (sourceOptions.BitsURI.IsNullOrEmpty())
                {
                    return ConfigurationManager.AppSettings["ProductCatalogWebApiHost_CI"];
                }
                
                return sourceOptions.BitsURI;
            }

            return string.Empty;
        }

        private bool IsExpectedStage(string actualStage, params string[] expectedStages)
        {
            if (expectedStages == null)
            {
                return false;
            }

            return expectedStages.Any(x => x.EqualsIgnoreCase(actualStage));
        }
    }
}
