/*
 * Reads appSettings values from the config file of the assembly that calls each getter. It turns
 * bool and int text into values and falls back to a default when the key is missing or the text
 * does not parse.
 */
using System;
using System.Configuration;
using System.Reflection;
using ValteMex.Logging;
using System.Runtime.CompilerServices;

namespace ValteMex.Orion.Collector.Plugins
{
    [Obsolete("Use ValteMex.Orion.Core.Common.ConfigurationHelper", false)]
    static public class ConfigSettingHelper
    {

        static readonly Log log = new ValteMex.Logging.Log();

        /// <summary>
        /// should the failure to load config file functions raise an exception or not
        /// </summary>
        internal static bool ThrowOnMissingFile = false;

        private static Configuration Config(string file)
        {
            try
            {
                if (file.StartsWith("file:///"))
                {
                    file = file.Substring(8);
                }
                return ConfigurationManager.OpenExeConfiguration(file);
            }
            catch (Exception ex)
            {
                log.ErrorFormat(
                    String.Format("Unable to load config file {0}. Trying app.domain config", file), ex);
                if (ThrowOnMissingFile)
                    throw;
                return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
        }

        /// <summary>
        /// NoInlining keeps GetCallingAssembly pointing at the real caller, since an inlined call
        /// would read the caller's caller instead. A missing key throws inside the try block, so
        /// any failure yields the default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public bool GetBool(string key, bool defaultValue)
        {
            bool result = defaultValue;
            try
            {
                string value = Config(Assembly.GetCallingAssembly().CodeBase).AppSettings.Settings[key].Value;
                // Besides case-insensitive True/False, the text 1 and 0 are accepted; any other
                // text gives the default.
                if (!bool.TryParse(value, out result))
                {
                    //also try "1" = true | "0" = false
                    if (value == "1")
                        return true;
                    else if (value == "0")
                        return false;
                    result = defaultValue;
                }
            }
            catch { }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public string GetString(string key, string defaultValue)
        {
            string result = defaultValue;
            try
            {
                string value = Config(Assembly.GetCallingAssembly().CodeBase).AppSettings.Settings[key].Value;
                if (!String.IsNullOrEmpty(value))
                    result = value;
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Unlike GetBool and GetString, there is no try block here, so an exception from Config
        /// when ThrowOnMissingFile is set reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public int GetInt(string key, int defaultValue)
        {
            var value = Config(Assembly.GetCallingAssembly().CodeBase).AppSettings.Settings[key];
            int result;
            if (value != null)
            {
                if (int.TryParse(value.Value, out result))
                {
                    return result;
                }
            }
            return defaultValue;
        }
    }
}
