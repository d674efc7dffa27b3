/*
 * Reads a plugin's keys as a comma-separated list from the app setting named by the plugin's full
 * type name. A missing or empty setting returns the given defaults.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

using ValteMex.Pluggability.Contract;

namespace ValteMex.Diagnostics.Extensions.Util
{
	public static class PluginKeyHelper
	{
		public static IEnumerable<string> LoadKeysFromConfigFile(
			IProvidesPluginKeys<string> plugin, IEnumerable<string> defaultKeys)
		{
			string pluginKeys = ConfigurationManager.AppSettings[plugin.GetType().FullName];
			if (string.IsNullOrEmpty(pluginKeys))
			{
				return defaultKeys;
			}

			return pluginKeys.Split(',');
		}
	}
}
