using System;
using System.Configuration;

namespace ValteMex.Orion.Core.Common
{
    public static class ConfigurationExtension
    {
        /// <summary>
        /// Gets a configuration appSettings setting as bool
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="key">The setting key.</param>
        /// <param name="defaultValue">Default setting value. This value will be returned if setting is not found or could not be converted to bool.</param>
        public static bool GetBool(this Configuration configuration, string key, bool defaultValue)
        {
            // A missing key returns the default; the setting indexer gives null for an unknown
            // key.
            KeyValueConfigurationElement setting = configuration.AppSettings.Settings[key];
            if (setting == null)
                return defaultValue;

            var value = setting.Value;
            bool result;
            // Beyond "true"/"false" in any case, "1" and "0" are also accepted; anything else,
            // including empty, returns the default.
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
        /// Gets a configuration appSettings setting as string
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="key">The setting key.</param>
        /// <param name="defaultValue">Default setting value. This value will be returned if setting is not found</param>
        public static string GetString(this Configuration configuration, string key, string defaultValue)
        {
            KeyValueConfigurationElement setting = configuration.AppSettings.Settings[key];

            if (setting == null)
                return defaultValue;

            var value = setting.Value;

            // An empty value is treated the same as a missing key.
            return String.IsNullOrEmpty(value) ? defaultValue : value;
        }


        /// <summary>
        /// Gets a configuration appSettings setting as int
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="key">The setting key.</param>
        /// <param name="defaultValue">Default setting value. This value will be returned if setting is not found or could not be converted to integer.</param>
        public static int GetInt(this Configuration configuration, string key, int defaultValue)
        {
            KeyValueConfigurationElement setting = configuration.AppSettings.Settings[key];

            if (setting == null)
                return defaultValue;

            var value = setting.Value;
            int result;

            // Values that are empty, non-numeric or outside the int range return the default.
            return int.TryParse(value, out result) ? result : defaultValue;
        }

    }
}
