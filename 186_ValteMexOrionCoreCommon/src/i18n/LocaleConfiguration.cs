using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using ValteMex.Logging;
using System.Threading;

using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.i18n
{
    /// <summary>
    /// Each setting is read once and cached in a static field. A later change to a setting is not
    /// picked up by this process.
    /// </summary>
    public class LocaleConfiguration
    {
        private static readonly Log log = new Log();

        public const string PrimaryLocaleRegistryValueName = @"LocalePrimary";
        public const string CustomLocaleRegistryValueName = @"LocaleCustom";
        public const string PrimaryLocaleBackupRegistryValueName = @"LocalePrimaryReserved";
        public const string LocalesInstalledRegistryValueName = @"LocalesInstalled";
        public static readonly string DefaultLocale = @"en-us";
        private static string _primaryLocale;
        private static string _customLocale;
        private static string[] _installedLocales;

        
        public enum ThreadType
        {
            WebThread,
            Other
        }

        public static string PrimaryLocale
        {
            get
            {
                if (_primaryLocale == null)
                {
                    // A missing or non-string setting yields "en-us".
                    _primaryLocale = OrionConfiguration.GetCoreSetting(PrimaryLocaleRegistryValueName) as string
                        ?? DefaultLocale;
                }
                return _primaryLocale;
            }
        }

        public static string CustomLocale
        {
            get
            {
                if (_customLocale == null)
                {
                    // A missing setting yields an empty string, never null. That makes
                    // CustomLocaleShort empty and disables the custom branch in
                    // GetNonNeutralLocale.
                    _customLocale = OrionConfiguration.GetCoreSetting(CustomLocaleRegistryValueName) as string
                        ?? String.Empty;
                }
                return _customLocale;
            }
        }

        public static string CustomLocaleShort
        {
            get
            {
                // For example, "pt-br" gives "pt". Values shorter than two characters give an
                // empty string.
                if (CustomLocale.Length < 2)
                    return String.Empty;
                return CustomLocale.Substring(0, 2);
            }
        }

        /// <summary>
        /// This function takes list of locales in registry value LocalesInstalled and returns those
        /// that are valid and not English.
        /// </summary>
        public static string[] InstalledLocales
        {
            get
            {
                if (_installedLocales == null)
                {
                    // For example, "de, ja;en-us," gives { "de", "ja" }. Entries are trimmed.
                    // Empty entries fail IsValidLocale, and names starting with "en" are dropped.
                    _installedLocales =
                        (OrionConfiguration.GetCoreSetting(LocalesInstalledRegistryValueName) as string ?? "")
                        .Split(new char[] {',', ';'})
                        .Select(x => x.Trim())
                        .Where(x => IsValidLocale(x) && IsNonNeutralLocale(x))
                        .ToArray();
                }
                return _installedLocales;
            }
        }

        /// <summary>
        /// This function will scan install directory and extracts a list of installed locales 
        /// for calculating the LocalesInstalled registry value content.
        /// </summary>
        public static string GenerateInstalledLocalesValue()
        {
            List<string> locales = new List<string>();

            // A subfolder counts only if its name is a culture name and it holds the Core strings
            // resource assembly. The result is sorted and comma-joined, e.g. "de,ja".
            foreach (string localeDir in Directory.GetDirectories(OrionConfiguration.InstallPath))
            {
                DirectoryInfo localeInfo = new DirectoryInfo(localeDir);
                if (!IsValidLocale(localeInfo.Name))
                    continue;

                // check for atleast one assembly for each language
                if (localeInfo.GetFiles("ValteMex.Orion.Core.Strings.resources.dll").Length == 0)
                    continue;
                
                locales.Add(localeInfo.Name);
            }

            return String.Join(",", locales.OrderBy(x => x).ToArray());
        }

        /// <summary>
        /// This function takes locale, e.g. 'de' - and finds non-neutral locale for it if any exist.
        /// 
        /// For example, 'de' will be converted to 'de-de'.
        /// </summary>
        public static CultureInfo GetNonNeutralLocale(string name)
        {
            // An unknown name throws here. A specific culture, such as "de-AT", is returned
            // unchanged.
            var locale = new CultureInfo(name);
            if (locale.IsNeutralCulture)
            {
                // The installed OS UI culture wins first. With an Austrian German OS, "de" gives
                // "de-AT", not "de-de".
                if (CultureInfo.InstalledUICulture.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                    return CultureInfo.InstalledUICulture;

                if (name.Equals("ja", StringComparison.OrdinalIgnoreCase))
                    return new CultureInfo("ja-jp");
                else if (name.Equals("de", StringComparison.OrdinalIgnoreCase))
                    return new CultureInfo("de-de");
                else if (name.Equals("is", StringComparison.OrdinalIgnoreCase))
                    return new CultureInfo("is-is");
                else if (name.Equals("sw", StringComparison.OrdinalIgnoreCase))
                    return new CultureInfo("sw-ke");
                else if (name.Equals(CustomLocaleShort, StringComparison.OrdinalIgnoreCase))
                    return new CultureInfo(CustomLocale);
                else
                    return new CultureInfo(DefaultLocale);
            }
            return locale;
        }

        /// <summary>
        /// This function is used by threads executing in SWIS context to translate strings into specific language.
        /// <para>If type == WebThread, the function doesn't modify current culture as it is set
        /// by WCF. It may be changed by macro #user language or request to specific language by WCF.</para>
        /// <para>If type == Other, the thread is not driven by WCF - current culture setting should be replaced 
        /// by #primary language.</para>
        /// </summary>
        /// <param name="type">thread type</param>
        /// <returns>CultureInfo</returns>
        public static CultureInfo SuggestLocaleForThread(LocaleConfiguration.ThreadType type)
        {
            var oldCulture = Thread.CurrentThread.CurrentUICulture;

            // For SWIS threads, always #user language
            if (type == ThreadType.WebThread)
                return oldCulture;

            // For other threads, use #primary language
            if (!PrimaryLocale.Equals(oldCulture.Name, StringComparison.OrdinalIgnoreCase))
                return GetNonNeutralLocale(PrimaryLocale);
            return oldCulture;
        }

        /// <summary>
        /// This function returns a supported culture for the culture preferred by the client.
        /// </summary>
        /// <param name="preferredCulture">preferred culture name</param>
        /// <returns>CultureInfo</returns>
        public static CultureInfo SuggestSupportedLocaleForThread(string preferredCulture)
        {
            // Throws for a null or unknown name, which the dispatch inspector catches. The checks
            // run in order: exact primary match, installed neutral language, exact custom match,
            // then primary.
            CultureInfo cultureInfo = new CultureInfo(preferredCulture);
            CultureInfo neutralCulture = GetNeutralCulture(cultureInfo);

            if (PrimaryLocale.Equals(cultureInfo.Name, StringComparison.OrdinalIgnoreCase))
                return cultureInfo;

            // Only the neutral part is compared. For "de-AT", an installed entry "de" matches, but
            // an entry "de-DE" does not.
            if (InstalledLocales.Any(cl => cl.Equals(neutralCulture.Name, StringComparison.OrdinalIgnoreCase)))
                return GetNonNeutralLocale(neutralCulture.Name);

            if (CustomLocale.Equals(cultureInfo.Name, StringComparison.OrdinalIgnoreCase))
                return cultureInfo;

            return GetNonNeutralLocale(PrimaryLocale);
        }

        private static CultureInfo GetNeutralCulture(CultureInfo culture)
        {
            // Walks up the parents until the next one is the invariant culture, e.g. "de-AT" to
            // "de". The invariant culture returns itself.
            return (!string.IsNullOrEmpty(culture.Parent.Name)) ? GetNeutralCulture(culture.Parent) : culture;
        }

        /// <summary>
        /// This function returns locale for web content using the list of supported locales configured on the server.
        /// </summary>
        public static string LocaleForWebAssets()
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

            // culture is installed and set on server?
            if (InstalledLocales.Any(x => currentCulture.Name.Equals(x, StringComparison.OrdinalIgnoreCase) ||
                (currentCulture.Name.StartsWith(x, StringComparison.OrdinalIgnoreCase))))
                return currentCulture.Name;

            // return web assets without localization
            if (currentCulture.Name.StartsWith("en", StringComparison.OrdinalIgnoreCase))  
                return currentCulture.Name; 

            if (CustomLocale.Equals(currentCulture.Name, StringComparison.OrdinalIgnoreCase))
                return currentCulture.Name;

            // Unmatched cultures get "en-us" assets.
            return DefaultLocale;
        }

        public static string[] LocaleSearchPattern()
        {
            // For example, "de-AT" gives { "de-AT", "de" } and "ja" gives { "ja" }. English keys
            // give an empty array, meaning no localized assets.
            var localeKey = LocaleForWebAssets();

            // no localization
            if (localeKey.StartsWith(@"en", StringComparison.OrdinalIgnoreCase))
                return new string[0];

            var ixdash = localeKey.IndexOf('-');
            if (ixdash >= 0)
                return new string[] { localeKey, localeKey.Substring(0, ixdash) };

            return new string[] { localeKey };
        }

        public static Encoding SuggestEncodingForCulture(CultureInfo cul)
        {
            if (cul == null)
                throw new ArgumentNullException("cul");

            // The ANSI code page is 0 for cultures that have none, and those get UTF-8.
            int codepage = cul.TextInfo.ANSICodePage;
            return !codepage.Equals(0) ? Encoding.GetEncoding(codepage) : Encoding.UTF8;
        }

        private static bool IsNonNeutralLocale(string locale)
        {
            // True for any name not starting with "en". Null or empty also return true, but
            // InstalledLocales checks IsValidLocale first, which rejects them.
            return String.IsNullOrEmpty(locale) || !locale.StartsWith("en", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsValidLocale(string locale)
        {
            if (string.IsNullOrEmpty(locale))
                return false;

            try
            {
                // Any exception from the lookup is treated as an invalid name.
                CultureInfo.GetCultureInfo(locale);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Return locale display name defined in WEBJS_TP0_xx
        /// </summary>
        /// <param name="langcode">culture to describe</param>
        /// <returns></returns>
        public static string LocalizedDisplayName(CultureInfo langcode)
        {
            string result = string.Empty;
            // Only en, ja, zh and de use resource strings. Every zh variant shares one entry, and
            // other languages use the framework DisplayName.
            switch (langcode.TwoLetterISOLanguageName.ToLowerInvariant())
            {
                case @"en":
                    result = Orion.Proxy.I18N.Strings.Resources.WEBJS_TP0_1;
                    break;
                case @"ja":
                    result = Orion.Proxy.I18N.Strings.Resources.WEBJS_TP0_2;
                    break;
                case @"zh":
                    result = Orion.Proxy.I18N.Strings.Resources.WEBJS_TP0_3;
                    break;
                case @"de":
                    result = Orion.Proxy.I18N.Strings.Resources.WEBJS_TP0_4;
                    break;

                default:
                    result = langcode.DisplayName;
                    break;
            }

            return result;
        }


        /// <summary>
        /// Restores the primary locale setting from its base64-encoded backup, if one exists.
        /// </summary>
        public static void FixRegistryFromBackupIfExists()
        {
            try
            {
                var backup = OrionConfiguration.GetCoreSetting(PrimaryLocaleBackupRegistryValueName) as string;
                if (!string.IsNullOrEmpty(backup))
                {
                    // The backup holds base64 of ASCII text; bad base64 throws, and is logged and
                    // rethrown. The cached PrimaryLocale is not cleared here, so this process
                    // keeps its earlier value.
                    string oldPrimaryLocaleValue = Encoding.ASCII.GetString(Convert.FromBase64String(backup));
                    OrionConfiguration.SetCoreSetting(PrimaryLocaleRegistryValueName, oldPrimaryLocaleValue);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Unable to fix primary locale registry. Exception: {0}", e);
                throw;
            }
        }
    }
}
