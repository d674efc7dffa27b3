/*
 * Resolves the UI culture from a machine-wide registry string, with "en-us" as the fallback.
 * PrimaryLocale reads the value once through GetSetting and caches it. GetSetting passes the key
 * through Fix64KeyTo32, so a 64-bit process reads the 32-bit registry view path.
 * SuggestUiThreadLocale turns the cached name into a CultureInfo, falling back to en-us again if
 * the name is not a valid culture.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using ValteMex.Licensing.Framework.Diagnostic;

namespace ValteMex.Licensing.Framework
{
    public static class LocaleConfiguration
    {
        private const string PrimaryLocaleRegistryValueName = "LocalePrimary";
        private const string CoreRegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex\Orion\Core";
        private static string _primaryLocale;

        public static string PrimaryLocale
        {
            get
            {
                // The fallback is cached as well, so a registry change made after the first read
                // is not picked up.
                if (_primaryLocale == null)
                {
                    Logger.Log.Debug("Reading registry: LocalePrimary");
                    // The `as string` cast turns a non-string value, such as a DWORD, into null,
                    // so it falls back to en-us just like a missing value.
                    var registryValue = GetSetting(PrimaryLocaleRegistryValueName, null) as string;
                    _primaryLocale = registryValue ?? "en-us";
                    Logger.Log.Debug(string.Format("Registry value: {0}", registryValue));
                }
                return _primaryLocale;
            }            
        }

        private static object GetSetting(string settingName, object defaultValue)
        {
            var returnValue = Registry.GetValue(Fix64KeyTo32(CoreRegistryKey), settingName, defaultValue);
            // Registry.GetValue returns null when the key itself is missing, so the coalesce
            // covers that case too.
            return returnValue ?? defaultValue;
        }

        private static string Fix64KeyTo32(string key)
        {
            if (IntPtr.Size == 8)
            {
                // The match must come after the hive name (idx > 0). Nine is the length of
                // "SOFTWARE\", so "HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex" becomes
                // "HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\ValteMex".
                int idx = key.ToUpper().IndexOf(@"SOFTWARE\");
                if (idx > 0)
                {
                    return key.Insert(idx + 9, @"Wow6432Node\");
                }
            }
            return key;
        }

        public static CultureInfo SuggestUiThreadLocale()
        {
            try
            {
                // An unknown culture name makes the constructor throw; the catch logs it and
                // control falls through to the en-us default.
                return new CultureInfo(PrimaryLocale);
            }
            catch
            {
                Logger.Log.Debug(string.Format("Unable to load CI for: {0}", PrimaryLocale));
            }
            return new CultureInfo("en-us");
        }
    }
}
