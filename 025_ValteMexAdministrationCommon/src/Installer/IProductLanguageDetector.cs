using System.Collections.Generic;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Detects the installed product language(s) and whether to suggest changing it.
    /// </summary>
    public interface IProductLanguageDetector
    {
        /// <summary>
        /// Returns true if the installed product locale(s) are different from setup's locale, false otherwise.
        /// </summary>
        bool ShouldShowLanguageSelection();

        /// <summary>
        /// Gets the configured products locale options.
        /// </summary>
        Dictionary<ProductLanguage, string> GetAvailableProductLanguages();

        /// <summary>
        /// Gets the locale(s) of the already installed products with the following priority list:
        /// 1. The one that can be changed - English on mixed locales. <br/>
        /// 2. One of the present, but not the setup's language. <br/>
        /// 3. Setup's language.
        /// </summary>
        string GetInstalledProductsLocale();
    }

    /// <summary>
    /// Represents the languages supported currently.
    /// </summary>
    public enum ProductLanguage
    {
        /// <summary>
        /// Keys of GetAvailableProductLanguages.
        /// </summary>
        English,
        German,
        Japanese
    }
}
