/*
 * Reads appSettings values from the configuration file of whichever assembly calls a public
 * getter, and returns a supplied default when the value is missing or unusable. Each getter takes
 * the caller's CodeBase and passes it to Config, which opens that assembly's exe configuration. If
 * the file can't be opened, Config logs the error and falls back to the current application's
 * configuration, unless ThrowOnMissingFile is set. The getter then reads the key and parses it
 * into its own type.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using ValteMex.Logging;

namespace ValteMex.Interfaces.Common.Helpers
{
    public static class ConfigSettingHelper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// When true, Config rethrows a failure to open the caller's file instead of falling back.
        /// GetBool and GetString still catch that exception and return their default, but GetInt
        /// passes it on to its caller.
        /// </summary>
        internal static bool ThrowOnMissingFile = false;

        private static System.Configuration.Configuration Config(string file)
        {
            try
            {
                if (file.StartsWith("file:///"))
                {
                    file = file.Substring(8);
                }

                return ConfigurationManager.OpenExeConfiguration(file);
            }
            catch (Exception e)
            {
                log.ErrorFormat(string.Format("Unable to load config file {0}. Trying app.domain config", file), e);
                if (ThrowOnMissingFile)
                    throw;
                return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
        }

        /// <summary>
        /// NoInlining keeps this method as a real stack frame, so GetCallingAssembly reports the
        /// assembly that called GetBool rather than one it was inlined into.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBool(string key, bool defaultValue)
        {
            var returnValue = defaultValue;
            try
            {
                // A missing key makes Settings[key] null. The resulting NullReferenceException is
                // caught below, leaving returnValue at the default.
                var stringValue = Config(Assembly.GetCallingAssembly().CodeBase).AppSettings.Settings[key].Value;

                // bool.TryParse accepts "true" or "false" in any case. On failure it sets
                // returnValue to false, so after the "1"/"0" checks the default must be restored;
                // for example, "yes" yields defaultValue.
                if (!bool.TryParse(stringValue, out returnValue))
                {
                    // try parsing int value
                    if (stringValue == "1")
                    {
                        return true;
                    }
                    if (stringValue == "0")
                    {
                        return false;
                    }
                    returnValue = defaultValue;
                }
            }
            catch
            {
            }

            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string key, string defaultValue)
        {
            var returnValue = defaultValue;

            try
            {
                var stringValue = Config(Assembly.GetCallingAssembly().CodeBase).AppSettings.Settings[key].Value;

                // An empty value counts as unset, so key="" in the file returns defaultValue.
                if (!string.IsNullOrEmpty(stringValue))
                {
                    returnValue = stringValue;
                }
            }
            catch
            {
            }

            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetInt(string key, int defaultValue)
        {
            int returnvalue;

            // There is no try/catch here. A missing key or a non-integer value such as "12a"
            // returns defaultValue, but an exception from Config reaches the caller.
            var value = Config(Assembly.GetCallingAssembly().CodeBase).AppSettings.Settings[key];

            if (value != null && int.TryParse(value.Value, out returnvalue))
            {
                return returnvalue;
            }

            return defaultValue;
        }
    }
}
