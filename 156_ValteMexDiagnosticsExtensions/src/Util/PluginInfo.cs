/*
 * Tells the plugin loader where to find plugin assemblies and which file names count, both read
 * from app settings with defaults. The default folder is the application base directory, and the
 * default mask matches names ending in ".Extension.dll" or ".Extensions.dll".
 */
using System;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Diagnostics.Extensions.Util
{
	public class PluginInfo : IFileSourcedPluginInfo
	{
		#region IFileSourcedPluginInfo Members

		public string PluginPath
		{
			get
			{
				string assemblyPath = AppDomain.CurrentDomain.BaseDirectory;
				string pluginFolder = ConfigurationManager.AppSettings["PluginFolder"];
				// A relative PluginFolder is resolved against the base directory and made
				// absolute.
				return string.IsNullOrEmpty(pluginFolder)
					? assemblyPath
					: Path.GetFullPath(Path.Combine(assemblyPath, pluginFolder));
			}
		}

		public string PluginNameMask
		{
			get { return ConfigurationManager.AppSettings["PluginFileNameMask"] ?? @"^.*\.Extensions{0,1}\.dll$"; }
		}

		public bool PluginNameMatch(string pluginFileName)
		{
			// Two fixed assembly names are added as alternatives, so they match whatever mask is
			// configured.
			var regExp = new Regex(PluginNameMask + "|^ValteMex.Diags.Extensions.Common.dll$|^ValteMex.Diags.Platform.Extensions.dll$");
			return regExp.IsMatch(pluginFileName);
		}

		#endregion

		public override string ToString()
		{
			return PluginPath + "\\" + PluginNameMask;
		}
	}
}
