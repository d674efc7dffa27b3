/*
 * Typed readers for the appSettings of an opened Configuration. Each looks up the key and returns
 * the caller's default when the section, the key or a parsable value is missing, so callers never
 * see a parse exception. GetTimeSpan accepts either a millisecond count or TimeSpan text.
 */
using System;
using System.Configuration;

namespace ValteMex.Orion.Core.Common
{
    public static class ConfigurationExtension
    {
        /// <summary>
        /// Accepts whatever bool.TryParse accepts, such as "true" or "False", plus "1" and "0".
        /// Anything else, like "yes" or an empty value, gives the default.
        /// </summary>
        public static bool GetBool(this System.Configuration.Configuration configuration, string key, bool defaultValue)
        {
            var appSettings = configuration.AppSettings;
            if (appSettings == null)
                return defaultValue;

            var setting = appSettings.Settings[key];

            if (setting == null)
                return defaultValue;

            var value = setting.Value;
            bool result;
            if (!bool.TryParse(value, out result))
            {
                if (value == "1")
                    return true;

                if (value == "0")
                    return false;

                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// An empty value counts as unset and returns the default.
        /// </summary>
        public static string GetString(this System.Configuration.Configuration configuration, string key, string defaultValue)
        {
            var appSettings = configuration.AppSettings;
            if (appSettings == null)
                return defaultValue;

            var setting = appSettings.Settings[key];

            if (setting == null)
                return defaultValue;

            var result = setting.Value;
            return string.IsNullOrEmpty(result) ? defaultValue : result;
        }

        /// <summary>
        /// Non-numeric values and values outside the int range give the default.
        /// </summary>
        public static int GetInt(this System.Configuration.Configuration configuration, string key, int defaultValue)
        {
            var appSettings = configuration.AppSettings;
            if (appSettings == null)
                return defaultValue;

            var setting = appSettings.Settings[key];

            if (setting == null)
                return defaultValue;

            int result;
            return int.TryParse(setting.Value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Without a default, a missing or unreadable value gives TimeSpan.Zero.
        /// </summary>
        public static TimeSpan GetTimeSpan(this System.Configuration.Configuration configuration, string key)
        {
            return configuration.GetTimeSpan(key, TimeSpan.Zero);
        }

        public static TimeSpan GetTimeSpan(this System.Configuration.Configuration configuration, string key, TimeSpan defaultValue)
        {
            var appSettings = configuration.AppSettings;
            if (appSettings == null)
                return defaultValue;

            var setting = appSettings.Settings[key];

            if (setting == null)
                return defaultValue;

            var value = setting.Value;
            // parse it as a number of milliseconds
            long milliseconds;
            // A plain integer means milliseconds, so "1500" is 1.5 seconds. Values beyond the
            // TimeSpan range are clamped to MinValue or MaxValue, because FromMilliseconds would
            // otherwise throw OverflowException.
            if (long.TryParse(value, out milliseconds))
            {
                if (milliseconds <= TimeSpan.MinValue.TotalMilliseconds)
                    return TimeSpan.MinValue;
                else if (milliseconds >= TimeSpan.MaxValue.TotalMilliseconds)
                    return TimeSpan.MaxValue;
                return TimeSpan.FromMilliseconds(milliseconds);
            }

            // fallback to TimeSpan.Parse
            TimeSpan result;
            // Other text is parsed as a TimeSpan, so "00:02:00" means two minutes.
            if (TimeSpan.TryParse(value, out result))
            {
                return result;
            }

            return defaultValue;
        }
    }
}
