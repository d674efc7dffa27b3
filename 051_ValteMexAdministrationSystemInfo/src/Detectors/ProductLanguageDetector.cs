/*
 * Decides whether a language choice should be offered and which languages to offer. It offers a
 * choice only when the registry holds no installed locale and no installed branding, and the
 * options carry no branding version. The offered languages come from the ProductLanguage enum,
 * with Japanese dropped unless the East Asian language group is installed, and each language is
 * mapped to a default culture name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class ProductLanguageDetector : IProductLanguageDetector
    {
        public const string PseudolocaleLanguageCode = "is-is";

        /// <summary>
        /// Re-read on every access from the current thread's UI culture.
        /// </summary>
        public static string DefaultProductsLocale => CultureInfo.CurrentUICulture.Name;

        private readonly IRegistryProvider registryProvider;
        private readonly IOptions options;

        public ProductLanguageDetector(IRegistryProvider registryProvider, IOptions options)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));

            this.registryProvider = registryProvider;
            this.options = options;
        }

        /// <summary>
        /// Null and whitespace-only values count as absent. The &amp;&amp; chain stops at the first
        /// non-empty source, so later registry reads and the options lookup are skipped.
        /// </summary>
        public bool ShouldShowLanguageSelection()
        {
            return (string.IsNullOrWhiteSpace(GetInstalledProductsLocale()) &&
                    string.IsNullOrWhiteSpace(GetInstalledBrandingName()) &&
                    string.IsNullOrWhiteSpace(options.BrandingVersion));
        }

        /// <summary>
        /// Returns an empty dictionary whenever selection should not be shown. Enum.GetValues
        /// yields values in ascending order of their underlying numbers.
        /// </summary>
        public Dictionary<ProductLanguage, string> GetAvailableProductLanguages()
        {
            if (!ShouldShowLanguageSelection())
            {
                return new Dictionary<ProductLanguage, string>();
            }

            var visibleLanguageValues = (ProductLanguage[]) System.Enum.GetValues(typeof(ProductLanguage));

            if (!IsEastAsianLanguageSupported())
            {
                visibleLanguageValues = visibleLanguageValues.Where(value => value != ProductLanguage.Japanese).ToArray();
            }

            // Any value other than German or Japanese maps to en-US, including enum members added
            // later.
            return visibleLanguageValues.ToDictionary(value => value, GetDefaultCulture);
        }

        public string GetInstalledProductsLocale()
        {
            string installedLocale;
            // The Try result is ignored, so the caller gets whatever the provider assigns to the
            // out value when the read fails.
            registryProvider.TryGetValueAsString(RegistryKeys.CoreReg64Path, "LocalePrimary", out installedLocale);

            return installedLocale;
        }

        public string GetInstalledBrandingName()
        {
            string brandingVersion;
            // As above, the success flag is discarded and the out value is returned unchecked.
            registryProvider.TryGetValueAsString(
                @"ValteMex\Installer",
                "InstalledBrandingVersion",
                out brandingVersion);

            return brandingVersion;
        }

        private string GetDefaultCulture(ProductLanguage language)
        {
            switch (language)
            {
                case ProductLanguage.German:
                    return "de-DE";

                case ProductLanguage.Japanese:
                    return "ja-JP";

                default:
                    return "en-US";
            }
        }

        private bool IsEastAsianLanguageSupported()
        {
            // Registry.GetValue returns the default "0" when the value is missing and null when
            // the key is missing; the ?? "0" covers the latter. Only text that parses to exactly 1
            // counts as supported.
            var currentValue = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Nls\Language Groups", "7", "0") ?? "0").ToString();
            int intValue;
            return int.TryParse(currentValue, out intValue) && intValue == 1;
        }
    }
}
