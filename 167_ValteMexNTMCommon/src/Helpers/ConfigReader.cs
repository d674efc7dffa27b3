using System;
using System.Configuration;

namespace ValteMex.NTM.Common.Helpers
{
    public static class ConfigReader
    {
        /// <summary>
        /// The program's appSetting of that name, converted; the default when it is not set.
        /// </summary>
        public static T ReadConfiguration<T>(string key, Func<string, T> convert, T defaultValue)
        {
            var value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : convert(value);
        }
    }
}
