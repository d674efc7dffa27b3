/*
 * Finds plugin assemblies under a directory and loads them into the current AppDomain.
 * FindAssembliesWithPlugins creates a temporary AppDomain and runs SeparatedAssemblyLoader there
 * to scan every .dll for an ExtensionPluginAttribute. It then unloads the domain and logs the
 * results. LoadMissingPluginAssemblies loads each found file unless an assembly with the same
 * simple name is already present, and LoadPlugins chains the two steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Logging;

namespace ValteMex.Packaging.Core.Plugins
{
	/// <summary>
	/// This exists to fix a bug where we started loading assemblies into an Empty* AppDomain, that doesn't exist in .NET Core.
	/// When copying plugin assemblies we load every assembly (that hasn't been loaded already) in CleanOnFirstAccessRecord::CopyGacAssemblies().
	/// This can fix another similar bug in CLO, but we at least can't load the upgraded assemblies in CleanOnFirstAccess::ConnectAction(), because we would be missing their dependencies (primarily newtonsoft.json).
	/// </summary>
	public class AssemblyLoaderHelper
	{
		private static Log log = new Log();

		public void LoadPlugins(string rootDirectory)
		{
			LoadMissingPluginAssemblies(FindAssembliesWithPlugins(rootDirectory));
		}

		public Tuple<string, string>[] FindAssembliesWithPlugins(string rootDirectory)
		{
			log.Info("Loading information about packaging plugins.");
			log.Info("Creating temporary app domain.");
			// The scan runs in its own domain so that assemblies loaded with LoadFile during
			// inspection are discarded by the unload and do not stay in the current domain.
			var tempAppDomain = AppDomain.CreateDomain("pluginLoader");

			Type type = typeof(SeparatedAssemblyLoader);
			// SeparatedAssemblyLoader derives from MarshalByRefObject, so the unwrapped object is
			// a proxy and its method runs inside the temporary domain. The returned tuples and
			// arrays are copied back across the boundary.
			var instance =
				tempAppDomain.CreateInstanceAndUnwrap(type.Assembly.GetName().Name, type.FullName) as
					SeparatedAssemblyLoader;

			log.Info("Searching for plugins.");
			var assemblyLoadOutput = instance.SearchForPluginAssemblies(rootDirectory);
			log.Info("Unloading temporary app domain.");
			AppDomain.Unload(tempAppDomain);

			if (assemblyLoadOutput.Item2.Any())
			{
				log.Warn("Some errors occured during plugin searching.");
				foreach (var error in assemblyLoadOutput.Item2)
				{
					log.Warn(error);
				}
			}

			log.InfoFormat("Found {0} assemblies with package plugins.", assemblyLoadOutput.Item1.Length);
			foreach (var assemblyTuple in assemblyLoadOutput.Item1)
			{
				log.Info(assemblyTuple.Item1);
			}

			return assemblyLoadOutput.Item1;
		}

		public void LoadMissingPluginAssemblies(Tuple<string, string>[] pluginAssemblies)
		{
			log.Info("Loading packaging plugin assemblies.");
			foreach (var assemblyName in pluginAssemblies)
			{
				// The loaded list is fetched again on every iteration, so an assembly loaded
				// earlier in the loop is recognised. Names are compared by simple name only, so a
				// file whose assembly name matches a loaded one is skipped regardless of version.
				var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();

				string assemblyNameOnly = assemblyName.Item1;
				string assemblyPath = assemblyName.Item2;

				log.Info("Loading assembly " + assemblyNameOnly + " from file " + assemblyPath);

				if (!loadedAssemblies.Any(item => item.GetName().Name == assemblyNameOnly))
				{
					try
					{
						Assembly.LoadFrom(assemblyPath);
					}
					catch (Exception e)
					{
						// A failed load is logged, and the loop goes on with the remaining files.
						log.Error("Error while loading assembly from file.", e);
					}
				}
				else
				{
					log.Info("Assembly already loaded.");
				}
			}
		}
	}

	public class SeparatedAssemblyLoader : MarshalByRefObject
	{
		public Tuple<Tuple<string, string>[], string[]> SearchForPluginAssemblies(string rootDirectory)
		{
			var assemblyFiles = System.IO.Directory.GetFiles(rootDirectory, "*.dll", System
				.IO.SearchOption.AllDirectories);
			Type basePluginAttributeType = typeof(Contract.Plugins.ExtensionPluginAttribute);

			List<Tuple<string, string>> extensionPluginAssemblies = new List<Tuple<string, string>>();
			List<string> errorMessages = new List<string>();

			foreach (var assemblyFile in assemblyFiles)
			{
				try
				{
					var assembly = Assembly.LoadFile(assemblyFile);

					// Only attributes declared directly on the assembly are checked, and any
					// attribute type deriving from ExtensionPluginAttribute qualifies. Each hit
					// pairs the simple assembly name with its file path.
					if (assembly.GetCustomAttributes(false).Any(item => basePluginAttributeType.IsAssignableFrom(item.GetType())))
					{
						extensionPluginAssemblies.Add(Tuple.Create(assembly.GetName().Name, assemblyFile));
					}
				}
				catch (Exception e)
				{
					// A failure on one file becomes a returned message, so one unreadable .dll
					// does not stop the scan.
					errorMessages.Add("Cannot load information from assembly " + assemblyFile + ".\n" + e.ToString());
				}
			}

			return Tuple.Create(extensionPluginAssemblies.ToArray(), errorMessages.ToArray());
		}
	}
}
