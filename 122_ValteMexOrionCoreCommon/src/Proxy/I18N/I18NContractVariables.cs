/*
 * Constants for the i18n XML vocabulary: its prefix and namespace URI, plus the International,
 * Locale, TZ and Preferences element names.
 */
namespace ValteMex.Orion.Core.Common.Proxy.I18N
{
    internal static class I18NContractVariables
    {
        public const string Prefix = "i18n";
        public const string NamespaceURI = "http://www.w3.org/2005/09/ws-i18n";

        public static class ElementNames
        {
            public const string International = "International";
            public const string Locale = "Locale";
            public const string TZ = "TZ";
            public const string Preferences = "Preferences";
        }
    }
}
