/*
 * Builds bundle version text by joining the bundle's version with a hotfix suffix. The hotfixes
 * come from IBundleHotfixesProvider, either the latest ones or the installed ones. The options
 * decide which form of the bundle version is shown.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.Administration.Common.Options;

namespace ValteMex.Administration.Installer.Utils
{
    public class BundleDisplayVersionFormatter : IBundleDisplayVersionFormatter
    {
        private readonly IBundleHotfixesProvider bundleHotfixesProvider;
        private readonly IOptions options;

        public BundleDisplayVersionFormatter(IBundleHotfixesProvider bundleHotfixesProvider, IOptions options)
        {
            Require.NotNull(bundleHotfixesProvider, nameof(bundleHotfixesProvider));
            Require.NotNull(options, nameof(options));

            this.bundleHotfixesProvider = bundleHotfixesProvider;
            this.options = options;
        }

        private string GetDisplayVersion(IEnumerable<ProductModel> hotfixes, ProductModel bundle)
        {
            return GetVersionNumber(bundle) + GetHotfixPart(hotfixes);
        }

        private string GetVersionNumber(ProductModel bundle)
        {
            // With build numbers hidden, the bundle's DisplayVersion text is used. Otherwise
            // Version.ToString() is used, which prints every component the version has.
            if (!options.ShowBuildNumbers)
            {
                return bundle.DisplayVersion;
            }
            return bundle.Version.ToString();
        }

        private string GetHotfixPart(IEnumerable<ProductModel> hotfixes)
        {
            // The suffix number is the sum of StageNumber over all hotfixes. For example, stages 1
            // and 2 give 3 and the suffix " HF 3". An empty sequence sums to 0.
            int hotfixNumber = hotfixes.Sum(hotfix => hotfix.StageNumber);

            // Zero or negative totals produce no suffix, so a bundle with no hotfixes shows only
            // its version.
            if (hotfixNumber <= 0)
            {
                return string.Empty;
            }

            return $" HF {hotfixNumber}";
        }

        public string GetLatestDisplayVersion(ProductModel bundle)
        {
            return GetDisplayVersion(bundleHotfixesProvider.GetLatestHotfixes(bundle), bundle);
        }

        public string GetCurrentDisplayVersion(ProductModel bundle)
        {
            return GetDisplayVersion(bundleHotfixesProvider.GetInstalledHotfixes(bundle), bundle);
        }
    }
}
