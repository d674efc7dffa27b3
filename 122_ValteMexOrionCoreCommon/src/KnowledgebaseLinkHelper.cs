using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// GetKBUrl is a static method that takes a KB number
    /// and returns the URL for the KB document in the user's language.
    /// </summary>
    public static class KnowledgebaseLinkHelper
    {
        /// <summary>
        /// Knowledgebase URL Template with language and KB number
        /// </summary>
        private const string _kbTemplate = "https://www.vendor.example/documentation/kbLoader.aspx?lang={0}&kb={1}";
        /// <summary>
        /// Placeholders are language, prefix and number; an empty prefix gives a plain number, so
        /// kb 123 with prefix "MT" gives kb=MT123.
        /// </summary>
        private const string _kbTemplateWithPrefix = "https://www.vendor.example/documentation/kbLoader.aspx?lang={0}&kb={1}{2}";

        private const string _mindTouchPrefix = "MT";
        private const string _salesForcePrefix = "SF";
        private const string _typeRPrefix = "R";

        public static string GetKBUrl(int kbNumber)
        {
            string currentLanguage = Resources.CurrentHelpLanguage;
            return string.Format(_kbTemplateWithPrefix, currentLanguage, string.Empty, kbNumber);
        }

        public static string GetMindTouchKBUrl(int kbNumber)
        {
            string currentLanguage = Resources.CurrentHelpLanguage;
            return string.Format(_kbTemplateWithPrefix, currentLanguage, _mindTouchPrefix, kbNumber);
        }

        public static string GetSalesForceKBUrl(int kbNumber)
        {
            string currentLanguage = Resources.CurrentHelpLanguage;
            return string.Format(_kbTemplateWithPrefix, currentLanguage, _salesForcePrefix, kbNumber);
        }

        /// <summary>
        /// Return template for creating url to KB document
        /// </summary>
        /// <returns>Generic url with {0} instead of language and {1} instead of KB number</returns>
        public static string GetKBLinkTemplate()
        {
            // This template has no prefix slot, so it fits only plain KB numbers.
            return _kbTemplate; 
        }

        /// <summary>
        /// Get KB url with prefix R. This prefix is for SFDC
        /// </summary>
        /// <param name="kbNumber">KB number</param>
        public static string GetKBUrlWithPrefixR(int kbNumber)
        {
            string currentLanguage = Resources.CurrentHelpLanguage;
            return string.Format(_kbTemplateWithPrefix, currentLanguage, _typeRPrefix, kbNumber);
        }
    }
}
