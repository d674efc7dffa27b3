/*
 * Discovers and instantiates plugins declared by assembly-level TPluginAttribute attributes, whose
 * Type names the implementing class. Both factories pass an assembly provider to the private
 * constructor, which creates every plugin eagerly, once, and keeps the list.
 * CreateFromCurrentAssemblies snapshots the assemblies loaded at that moment. TryLoadPlugins warns
 * and skips any type that is null, not assignable to TPlugin, abstract, an open generic, lacking a
 * parameterless constructor, or throwing during construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Logging;
using ValteMex.Packaging.Contract.Plugins;

namespace ValteMex.Packaging.Core.Plugins
{
	public class PluginManager<TPluginAttribute, TPlugin>
		where TPluginAttribute : ExtensionPluginAttribute
		where TPlugin : class
	{
		private static readonly Log Log = new Log();
		private readonly List<TPlugin> plugins;

		public static PluginManager<TPluginAttribute, TPlugin> CreateFromCurrentAssemblies()
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies().ToArray();
			return new PluginManager<TPluginAttribute, TPlugin>(() => assemblies);
		}

		public static PluginManager<TPluginAttribute, TPlugin> CreateFromAssemblies(IEnumerable<Assembly> assemblies)
		{
			// The sequence is enumerated once, inside the constructor, so a lazy query is
			// evaluated only then.
			return new PluginManager<TPluginAttribute, TPlugin>(() => assemblies);
		}

		private PluginManager(Func<IEnumerable<Assembly>> assembliesProvider)
		{
			plugins = assembliesProvider().SelectMany(TryLoadPlugins).ToList();

			if (Log.IsDebugEnabled)
			{
				plugins.ForEach(x => Log.DebugFormat("Plugin {0}: {1} loaded", x.GetType().FullName, typeof(TPlugin).FullName));
			}
		}

		public IEnumerable<TPlugin> Plugins => plugins;

		private static IEnumerable<TPlugin> TryLoadPlugins(Assembly assembly)
		{
			foreach (Type pluginType in TryLoadPluginAttributes(assembly).Select(x => x.Type))
			{
				if (pluginType == null)
				{
					Log.WarnFormat("Plugin type missing in {0}; " + assembly, typeof(TPluginAttribute).Namespace);
				}
				else if (!typeof(TPlugin).IsAssignableFrom(pluginType) || pluginType.IsAbstract || pluginType.IsGenericTypeDefinition)
				{
					Log.Warn("Plugin cannot be instantiated, it does not meet target interface or it is abstract or a generic type: " + pluginType.AssemblyQualifiedName);
				}
				else if (pluginType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) == null)
				{
					Log.Warn("Plugin cannot be instantiated, no parameterless found: " + pluginType.AssemblyQualifiedName);
				}
				else
				{
					TPlugin instance;
					try
					{
						// Passing true lets a non-public parameterless constructor be used,
						// matching the NonPublic flag in the check above.
						instance = (TPlugin)Activator.CreateInstance(pluginType, true);
					}
					catch (Exception ex)
					{
						Log.Warn("Plugin instantiation failed: " + pluginType.AssemblyQualifiedName, ex);
						// yield return is not allowed in a try block that has a catch clause, so
						// the instance is yielded after the block, and continue skips it when
						// construction failed.
						continue;
					}

					yield return instance;
				}
			}
		}

		private static IEnumerable<TPluginAttribute> TryLoadPluginAttributes(Assembly assembly)
		{
			try
			{
				return assembly.GetCustomAttributes(typeof(TPluginAttribute), true).Cast<TPluginAttribute>();
			}
			catch (Exception ex)
			{
				Log.Warn("Plugin assembly loading failed: " + assembly, ex);
				return Enumerable.Empty<TPluginAttribute>();
			}
		}
	}
}
