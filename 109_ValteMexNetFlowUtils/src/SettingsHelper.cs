/*
 * Reads typed settings from a named configuration section that ConfigurationManager returns as a
 * Hashtable, falling back to a caller default. Each getter looks up the key, converts its value
 * and swallows any failure, including a section of another type that fails the cast, by logging it
 * and returning the default; GetInt and GetBool log at verbose level, GetEnum at error level.
 */
using System;
using System.Collections;
using System.Configuration;
using ValteMex.Logging;
using ValteMex.Netflow;

namespace ValteMex.Netflow.Utils
{
	public class SettingsHelper
	{
		private static Log _log = new Log();

		public static int GetInt(string section, string key, int defaultValue)
		{
			int result = defaultValue;
			try
			{
				Hashtable sectionTable = (Hashtable)ConfigurationManager.GetSection(section);
				if (sectionTable != null && sectionTable.ContainsKey(key))
				{
					// A value Convert.ToInt32 cannot read, such as "abc" or "3000000000", throws
					// and is caught below, so the default is returned.
					result = Convert.ToInt32(sectionTable[key]);
				}
			}
			catch (Exception ex)
			{
				_log.VerboseFormat("Caught exception when reading {0}/{1} from app.config, using default value {2}",
					section, key, defaultValue);
				_log.Verbose(ex);
			}

			return result;
		}

		public static bool GetBool(string section, string key, bool defaultValue)
		{
			bool result = defaultValue;
			try
			{
				Hashtable sectionTable = (Hashtable)ConfigurationManager.GetSection(section);
				if (sectionTable != null && sectionTable.ContainsKey(key))
				{
					string value = ((String)sectionTable[key]);

				    if (!bool.TryParse(value, out result))
				    {
                        int intResult = 0;

                        // Besides "true" and "false" in any case, the integers 1 and 0 are
                        // accepted for true and false.
                        if (Int32.TryParse(value, out intResult))
                        {
                            if (intResult == 1)
                            {
                                result = true;
                            }
                            else if (intResult == 0)
                            {
                                result = false;
                            }
                        }
				    }
				}
			}
			catch (Exception ex)
			{
				_log.VerboseFormat("Caught exception when reading {0}/{1} from app.config, using default value {2}",
					section, key, defaultValue);
				_log.Verbose(ex);
			}

			return result;
		}

		public static T GetEnum<T>(string section, string key, T defaultValue)
		{
			T result = defaultValue;
			try
			{
				Hashtable sectionTable = (Hashtable)ConfigurationManager.GetSection(section);
				if (sectionTable != null && sectionTable.ContainsKey(key))
				{
					string value = ((String)sectionTable[key]);
					// Parsing ignores case, so "warning" matches a member named Warning.
					result = (T)Enum.Parse(typeof(T), value, true);
				}
			}
			catch (Exception exception)
			{
				_log.ErrorFormat("Throw exception during parsing enum from configuration: {0}", exception.ToString());
			}
			return result;
		}
	}
}
