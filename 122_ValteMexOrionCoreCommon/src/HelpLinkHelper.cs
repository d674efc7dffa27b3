using System;
using System.Collections.Generic;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common.ModuleManager;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Strings;
using Resources = ValteMex.Orion.Core.Common.Strings.Resources;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Provides document URLs
	/// </summary>
	public static class HelpLinkHelper
	{

		#region URL templates

		/// <summary>
		/// Placeholders are server, module, topic, version and language; only the module and topic
		/// come from the caller.
		/// </summary>
		private const string VersionedTemplate = "{0}/documentation/helploader.aspx?module={1}&topic={2}&version={3}&lang={4}";


		/// <summary>
		/// The doubled braces keep a literal {0}, so the result can be used as a template for the
		/// topic later.
		/// </summary>
		private const string VersionedShortTemplate = "{0}/documentation/helpLoader.aspx?lang={1}&topic={{0}}";

		private const string EmptyParameterTemplate = "parameter '{0}' should not be empty or null";
		#endregion


		#region Public static API

		/// <summary>
		/// Returns url to product help page. Instead of hardcoded url this methods generates right url from modules name and provided topic.
		/// </summary>
		/// <param name="shortModuleName">Product ShortName. Can't be null or empty</param>
		/// <param name="topic">Product HelpUrlFragment. Can't be null or empty</param>
		/// <example>Called with shortModuleName = OrionSTM and topic = History.xml will return the help loader url for module OrionSTM and topic History.xml on the help server</example>
		public static string GetHelpUrl(string shortModuleName, string topic)
		{
			if (string.IsNullOrWhiteSpace(shortModuleName))
			{
				throw new ArgumentException(string.Format(EmptyParameterTemplate, "shortModuleName"));
			}

			if (string.IsNullOrWhiteSpace(topic))
			{
				throw new ArgumentException(string.Format(EmptyParameterTemplate, "topic"));
			}

			string locale = Resources.CurrentHelpLanguage;

			// A module that is not installed gives version 0.0.
			Version version = GetModuleVersion(shortModuleName);
			string server = GetServerName();

			return string.Format(VersionedTemplate, server, shortModuleName, topic, version, locale);
		}

		/// <summary>
		/// Return name of server for loading actual urls
		/// </summary>
		public static string GetServerName()
		{
			string server = null;
			try
			{
				server = WebSettingsDAL.Get("HelpServer");
			}
			catch
			{
				//database can be unreachable - wee need to return parameter
				server = "https://www.vendor.example";
			}

			return server;
		}

		#endregion

		#region Private static methods
		/// <summary>
		/// Module names are compared ignoring case. Only the first match is used, and its version
		/// string must parse or the Version constructor throws.
		/// </summary>
		private static Version GetModuleVersion(string moduleName)
		{
			foreach (var item in GetInstalledModules())
			{
				if (string.Compare(item.ProductShortName, moduleName, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return new Version(item.Version);
				}
			}

			return new Version();
		}

		/// <summary>
		/// This can be replaced internally so the installed module list can be supplied without a
		/// module manager.
		/// </summary>
		internal static Func<List<ModuleInfo>> callbackGetInstalledModules = () => CachedOrionModuleManager.Instance.GetInstalledModules();

		private static List<ModuleInfo> GetInstalledModules()
		{
			return callbackGetInstalledModules();
		}

		#endregion


		#region Public deprecated methods

		/// <summary>
		/// Deprecated in SWIS 2020.2, please use GetHelpUrl(string shortModuleName, string topic).
		/// Return template for creating url to help file
		/// </summary>
		/// <returns>Generic url with {0} instead of help resource name</returns>
		public static string GetHelpLinkTemplate()
		{
			return string.Format(VersionedShortTemplate, GetServerName(), Resources.CurrentHelpLanguage);
		}

		#endregion
	}

    public class InstallerLocationProvider
    {
        private readonly Log log = new Log();

        /// <summary>
        /// Returns true only when the registry value is present and the file exists; on failure the
        /// out value may be empty or null.
        /// </summary>
        public bool TryGetInstallerPath(out string installerPath)
        {
            installerPath = string.Empty;
            try
            {
                installerPath = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\ValteMex\\Orion\\Installer", "InstallerPath", null) as string;
            }
            catch (Exception ex)
            {
                log.Error("Cannot find installer path in registry", ex);
            }

            return !string.IsNullOrEmpty(installerPath) && System.IO.File.Exists(installerPath);
        }
    }
}
