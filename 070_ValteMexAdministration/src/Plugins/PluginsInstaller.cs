/*
 * Windsor installer that registers the plugin settings provider as transient and then runs the
 * Windsor installers found in assemblies in the plugins directory. IOptions must already be
 * registered, because it is resolved first to find that directory.
 */
using System.IO;

using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Castle.Windsor.Installer;

using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Plugins;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Plugins {
	public class PluginsInstaller : IWindsorInstaller {
		private const string DefaultPluginsPath = "Plugins";
		private const char QuotationMark = '"';
		private const char BackSlash = '\\';
		private const char ForwardSlash = '/';

		public void Install(IWindsorContainer container, IConfigurationStore store) {
			var options = container.Resolve<IOptions>();
			container.RegisterTransient<IPluginSettingsProvider, PluginSettingsProvider>();
			container.Install(
				FromAssembly.InDirectory(
					new AssemblyFilter(GetPluginsPath(options))
				)
			);
		}

		private static string GetPluginsPath(IOptions options) {
			// An empty or null option falls back to "Plugins". A relative path is made absolute
			// against the process's current directory by DirectoryInfo.
			var relativePath = string.IsNullOrEmpty(options.PluginsPath) ? DefaultPluginsPath : options.PluginsPath;
			return new DirectoryInfo(GetPathWithoutLastBackslash(relativePath)).FullName;
		}

		private static string GetPathWithoutLastBackslash(string path) {
			// Example: the option value "Ext/", wrapped in quotation marks, becomes Ext. Only
			// quotation marks at either end and slashes at the end are removed.
			return path.Trim(QuotationMark).TrimEnd(new[] { BackSlash, ForwardSlash });
		}
	}
}
