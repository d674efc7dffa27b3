/*
 * Supplies the UI culture for licensing messages from a locale name stored in the machine
 * registry. The name is cached after the first read, and en-us is used when the value is absent,
 * is not a string or is not a valid culture name.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Utils
{
    public static class LocaleConfiguration
    {
        private static string _primaryLocale;
        private const string PrimaryLocaleRegistryValueName = "LocalePrimary";
        private const string CoreRegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex\Orion\Core";
        private static readonly Log _log = new Log();

        [JetBrains.Annotations.NotNull]
        public static string PrimaryLocale
        {
            get
            {
                // The registry is read only on first use; later calls return the cached string,
                // which is never null because GetPrimaryLocale falls back to "en-us".
                if (_primaryLocale == null)
                {
                    _primaryLocale = GetPrimaryLocale();
                }

                return _primaryLocale;
            }
        }

        private static string GetPrimaryLocale()
        {
            _log.Debug("Reading registry: LocalePrimary");
            string text = GetSetting(PrimaryLocaleRegistryValueName, null) as string;
            _log.DebugFormat("Registry value: {0}", text);

            return text ?? "en-us";
        }

        private static object GetSetting(string settingName, object defaultValue)
        {
            // Registry.GetValue returns null when the key itself does not exist, so the ??
            // restores the default in that case too.
            return Registry.GetValue(Fix64KeyTo32(CoreRegistryKey), settingName, defaultValue) ?? defaultValue;
        }

        private static string Fix64KeyTo32(string key)
        {
            if (IntPtr.Size == 8)
            {
                // In a 64-bit process the path goes to the 32-bit registry view: in
                // HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex\Orion\Core, "SOFTWARE\" starts at index 19,
                // so "Wow6432Node\" is inserted at 28, just after its nine characters.
                int index = key.ToUpper().IndexOf("SOFTWARE\\", StringComparison.Ordinal);
                if (index > 0)
                {
                    return key.Insert(index + 9, "Wow6432Node\\");
                }
            }

            return key;
        }

        [JetBrains.Annotations.NotNull]
        public static CultureInfo SuggestUiThreadLocale()
        {
            try
            {
                return new CultureInfo(PrimaryLocale);
            }
            catch
            {
                // An invalid culture name lands here, and the method then returns en-us.
                _log.DebugFormat("Unable to load CI for: {0}", PrimaryLocale);
            }

            return new CultureInfo("en-us");
        }
    }
}
