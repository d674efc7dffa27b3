using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Castle.MicroKernel.Registration;
using Microsoft.Extensions.Logging;
using ValteMex.Diagnostics.Extensions.Util;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.Interfaces;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diagnostics.Extensions
{
	/// <summary>
	/// Finds the diagnostics extensions in the plugin folder (<see cref="PluginInfo"/>): task
	/// services keyed by file extension and element name, diagnostics file loaders keyed by file
	/// extension, and product settings.
	/// </summary>
	public static class ExtensionManager
	{
		private static readonly ILogger log = Installer.GetLogger(typeof(ExtensionManager));
		private static readonly object syncRoot = new object();
		private static IPluginFileSourcedManager pluginManager;
		private static KeyedPluginInstancesCache<ITaskMetadata, TaskServiceKey> taskServices;
		private static KeyedPluginInstancesCache<IDiagnosticsFileLoader, string> fileLoaders;

		private static IPluginFileSourcedManager PluginManager
		{
			get
			{
				lock (syncRoot)
				{
					if (pluginManager == null)
					{
						var manager = new FileSourcedPluginManager(new PluginInfo());
						// Task metadata and database tasks take these in their constructors.
						manager.Register(
							Component.For<IPluginProvider>().Instance(manager),
							Component.For<SqlDatabaseProvider>().LifestyleSingleton());
						pluginManager = manager;
					}
					return pluginManager;
				}
			}
		}

		/// <summary>
		/// Loads the task services once; duplicate keys are logged and the first service keeps
		/// the key.
		/// </summary>
		public static void LoadTaskServices()
		{
			lock (syncRoot)
			{
				if (taskServices == null)
					taskServices = new KeyedPluginInstancesCache<ITaskMetadata, TaskServiceKey>(PluginManager);
			}
			var results = taskServices.Load();
			foreach (var duplicate in results.Duplicates)
			{
				log.LogWarning($"Task service {duplicate.PluginAttempted.GetType().FullName} ignored: key {duplicate.Key} is already served by {duplicate.PluginExisted.GetType().FullName}.");
			}
			log.LogDebug($"{results.PluginsLoaded} task services loaded from {PluginManager.PathToPlugins}.");
		}

		/// <summary>
		/// Returns null when no task service answers to the file extension and element name.
		/// </summary>
		public static Task GetTask(string fileExtension, string taskType, XmlNode taskDefinition)
		{
			if (taskServices == null)
				LoadTaskServices();
			var taskService = taskServices.GetPlugin(new TaskServiceKey(fileExtension, taskType));
			return taskService?.CreateTask(taskDefinition);
		}

		public static XDocument LoadFile(string diagnosticsFile)
		{
			lock (syncRoot)
			{
				if (fileLoaders == null)
					fileLoaders = new KeyedPluginInstancesCache<IDiagnosticsFileLoader, string>(PluginManager, new DefaultFileLoader(), StringComparer.OrdinalIgnoreCase);
			}
			return fileLoaders.GetPlugin(Path.GetExtension(diagnosticsFile)).Load(diagnosticsFile);
		}

		/// <summary>
		/// A product's settings plugin wins over <see cref="DefaultProductSettings"/>.
		/// </summary>
		public static IProductSettings GetProductSettings()
		{
			return PluginManager.GetPluginInstances<IProductSettings>(null)
				.FirstOrDefault(settings => settings.GetType() != typeof(DefaultProductSettings)) ?? new DefaultProductSettings();
		}
	}
}
