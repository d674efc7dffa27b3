/*
 * Picks and applies the process-wide culture from one of two sources: a requested locale (or the
 * current UI culture) narrowed to a small supported set, or a locale name stored in the registry
 * under the core product's HKLM key. SetDefaultCulture maps any request onto en-US, de-DE or
 * ja-JP. SetCultureBaseOnInstalledProductsLocale reads the primary registry value, falls back to
 * the Base64-encoded backup value, and changes nothing if neither yields a culture. The instance
 * methods read and write those same two values through the injected registry, so what the save
 * methods store is what the static reader later consumes.
 */
using System;
using System.Globalization;
using System.Text;
using SystemInterface.Microsoft.Win32;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Options;

namespace ValteMex.Administration.Utils
{
    public class LocaleConfigurator : ILocaleConfigurator
    {
        public LocaleConfigurator(IRegistry registry)
        {
            Require.NotNull(registry, nameof(registry));
            this.registry = registry;
        }

        public static void SetDefaultCulture(IOptions options)
        {
            SetCultureForAllThreads(GetSuitableCulture(options));
        }

        public static void SetCultureBaseOnInstalledProductsLocale(IRegistry registry)
        {
            // CreateCulture turns a missing or unusable name into null, so the backup value is
            // read only when the primary one fails. For example, a missing primary value gives new
            // CultureInfo(null), which throws, which becomes null, and then the backup is tried.
            var cultureInfo = CreateCulture(GetPrimaryLocaleRegistryValueInternal(registry)) ?? CreateCulture(GetPrimaryLocaleBackupRegistryValueInternal(registry));

            if (cultureInfo != null)
            {
                SetCultureForAllThreads(cultureInfo);
            }
        }

        public void SavePrimaryLocaleBackupRegistryValue(string backupRegistryValue)
        {
            Require.NotNull(backupRegistryValue, nameof(backupRegistryValue));
            // The backup value is stored as Base64 of its ASCII bytes, so "de-DE" is written as
            // "ZGUtREU=". Non-ASCII characters become '?' before encoding, so only ASCII names
            // round-trip unchanged.
            var base64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(backupRegistryValue));
            registry.SetValue(RegistryKey, "LocalePrimaryReserved", base64);
        }

        public void SavePrimaryLocaleRegistryValue(string value)
        {
            Require.NotNull(value, nameof(value));
            registry.SetValue(RegistryKey, "LocalePrimary", value);
        }

        public string GetPrimaryLocaleBackupRegistryValue()
        {
            return GetPrimaryLocaleBackupRegistryValueInternal(registry);
        }

        public string GetPrimaryLocaleRegistryValue()
        {
            return GetPrimaryLocaleRegistryValueInternal(registry);
        }

        private static string GetPrimaryLocaleBackupRegistryValueInternal(IRegistry registry)
        {
            var localePrimary = registry.GetValue(RegistryKey, "LocalePrimaryReserved", null) as string;
            // A missing or empty value yields null. A stored value that is not valid Base64 makes
            // Convert.FromBase64String throw FormatException, and this method does not catch it,
            // so the static culture setter does not catch it either.
            return string.IsNullOrEmpty(localePrimary) ? null : Encoding.ASCII.GetString(Convert.FromBase64String(localePrimary));
        }

        private static string GetPrimaryLocaleRegistryValueInternal(IRegistry registry)
        {
            // A value stored with a non-string registry type fails the 'as string' cast and is
            // treated the same as a missing value (null).
            return registry.GetValue(RegistryKey, "LocalePrimary", null) as string;
        }
        private static CultureInfo GetSuitableCulture(IOptions options)
        {
            CultureInfo suitableCulture = null;

            if (options != null && !String.IsNullOrEmpty(options.Locale))
            {
                suitableCulture = CreateCulture(options.Locale);
            }

            suitableCulture = suitableCulture ?? CultureInfo.CurrentUICulture;
            // The lookup uses only the two-letter language, so any German or Japanese region (for
            // example de-AT) collapses to de-DE or ja-JP. Every other language falls back to
            // en-US, including the invariant culture, whose code is "iv".
            return supportedNonDefaultCultures.TryGetValue(suitableCulture.TwoLetterISOLanguageName, out var supportedDefaultCulture) ? supportedDefaultCulture : defaultCulture;
        }

        private static CultureInfo CreateCulture(string name)
        {
            try
            {
                // The CultureInfo constructor throws on null or unknown names. The catch-all turns
                // every such failure into null, so callers can chain attempts with ??.
                return new CultureInfo(name);
            }
            catch
            {
                return null;
            }
        }

        private static void SetCultureForAllThreads(CultureInfo culture)
        {
            // The default-thread properties cover threads that have not set their own culture. The
            // Current* setters change the calling thread, which already has its culture fixed, so
            // both sets are needed for all threads to agree.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
        }

        private static readonly CultureInfo defaultCulture = new CultureInfo("en-US");
        private static readonly global::System.Collections.Generic.Dictionary<string, CultureInfo> supportedNonDefaultCultures = new global::System.Collections.Generic.Dictionary<string, CultureInfo>
        {
            { "de", new CultureInfo("de-DE") },
            { "ja", new CultureInfo("ja-JP") }
        };

        private static readonly string RegistrySubKey = Utils.Registry.RegistryKeys.CoreReg64Path;
        /// <summary>
        /// The key is the full name including the hive prefix, which is the form the string-keyed
        /// registry GetValue/SetValue calls expect.
        /// </summary>
        private static readonly string RegistryKey = "HKEY_LOCAL_MACHINE\\" + RegistrySubKey;
        private readonly IRegistry registry;
    }
}
