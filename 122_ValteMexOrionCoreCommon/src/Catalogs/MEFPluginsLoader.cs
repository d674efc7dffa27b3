namespace ValteMex.Orion.Core.Common.Catalogs
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition.Hosting;
	using System.ComponentModel.Composition.Primitives;
	using System.IO;
	using System.Linq;
	using System.Reflection;

	using System.Runtime.Remoting.Messaging;

	using System.Web;

	using ValteMex.Orion.Common;

	using Logging;

	/// <summary>
	/// 	Loader for MEF plugins grouped into areas.
	/// </summary>
	/// <exclude />
	public class MEFPluginsLoader : IMEFPluginsLoader
	{
		#region Static private properties

		/// <summary>
		/// One logger shared by all instances of the loader.
		/// </summary>
		private static readonly Log _log = new Log();
		/// <summary>
		/// The default Lazy mode is thread-safe, so the default loader is built only once per
		/// AppDomain, on first use of Instance.
		/// </summary>
		private static readonly Lazy<MEFPluginsLoader> _instance = new Lazy<MEFPluginsLoader>(() => new MEFPluginsLoader());

		#endregion

		#region Private members

		private readonly string _rootFolder;
		private readonly IPluginsInfoProvider _pluginsProvider;
		/// <summary>
		/// Marked volatile so that a thread reading the field without the lock in Areas sees the
		/// array only after it has been fully assigned.
		/// </summary>
		private volatile PluginsArea[] _areas;
		private readonly object _monitor = new object();

		#endregion

		#region Ctors + initializers

		/// <summary>
		/// Initializes application domain resolve event to support dynamic loading of plugins 
		/// </summary>
		static MEFPluginsLoader()
		{
			// A static constructor runs once per AppDomain, so the handler is attached once,
			// before any instance can call Assembly.Load.
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
		}

		/// <summary>
		/// Ctor for the default instance of MEF loader
		/// </summary>
		internal MEFPluginsLoader() : this(GetDomainBasePath(), new DirectoryXmlFilePluginsProvider(AppDomain.CurrentDomain.BaseDirectory))
		{
		}

		internal MEFPluginsLoader(string rootFolder, IPluginsInfoProvider pluginsProvider)
		{
			if (rootFolder == null)
                throw new ArgumentNullException("rootFolder");
            if (pluginsProvider == null)
                throw new ArgumentNullException("pluginsProvider");

            _rootFolder = rootFolder;
			_pluginsProvider = pluginsProvider;
		}

		/// <summary>
		/// HttpContext.Current is set only on web request threads, so the bin folder is used only
		/// when the call comes from such a thread. Any other caller gets the base directory itself.
		/// </summary>
		public static string GetDomainBasePath()
		{
			if (HttpContext.Current == null)
			{
				return AppDomain.CurrentDomain.BaseDirectory;
			}

			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin");
		}

		#endregion

		#region Public static members

		/// <summary>
		/// Singleton object for ASP.NET
		/// </summary>
		public static MEFPluginsLoader Instance
		{
			get { return _instance.Value; }
		}

		/// <summary>
		/// Creates a new instance of MEFPluginsLoader. This is mainly used for Orion services.
		/// </summary>
		public static MEFPluginsLoader CreateInstance(bool isFederationEnabled)
		{
			// Plugin XML files are searched in the install folder, and also in its Federation
			// subfolder when that flag is set. Assembly paths are still resolved against the
			// domain base path.
			var installPath = OrionConfiguration.InstallPath;
			var pluginFolders = new List<string>();
			pluginFolders.Add(installPath);
			if (isFederationEnabled)
			{
				pluginFolders.Add(Path.Combine(installPath, "Federation"));
			}

			return new MEFPluginsLoader(GetDomainBasePath(), new DirectoryXmlFilePluginsProvider(pluginFolders));
		}

		#endregion

		#region Public members

		/// <summary>
		/// Compose catalog for requested areaName. E.g.: "admin", "reports"...
		/// </summary>
		public ComposablePartCatalog GetCatalogForArea(string areaName)
		{
			var aggregateCatalog = new AggregateCatalog();
			
			// Areas with the same name from several files are merged into one catalog. OrderBy is
			// stable and sorts ascending, so files without an order (int.MaxValue) come last and
			// ties keep the order they were read in.
			foreach (var plugin in Areas.Where(a => a.Name == areaName)
				.OrderBy(a => a.Order)
				.SelectMany(a => a.Plugins))
			{
				// If AssemblyPath is rooted, Path.Combine returns it unchanged and _rootFolder is
				// ignored.
				var absoluteAssemblyPath = Path.Combine(_rootFolder, plugin.AssemblyPath);
				try
				{
					// If the assembly is missing at its relative path,
					// look for it by file name in the root folder
					if (!File.Exists(absoluteAssemblyPath))
					{
						absoluteAssemblyPath = Path.Combine(_rootFolder, Path.GetFileName(plugin.AssemblyPath));
					}

					if (File.Exists(absoluteAssemblyPath))
					{
						if (_log.IsDebugEnabled)
						{
							_log.DebugFormat("Loading assembly for area \"{1}\" from file: {0} ", absoluteAssemblyPath, areaName);
						}

						// Reads only the manifest; the assembly is not loaded into the domain yet.
						var assemblyName = AssemblyName.GetAssemblyName(absoluteAssemblyPath);
						// This must be set before Assembly.Load, because the resolve handler reads
						// it on this same logical call to map the full name back to this file.
						CallContext.SetData(CallContextData.Key, new CallContextData
						{
							PluginAssemblyName = assemblyName.Name, 
							PluginAssemblFullName = assemblyName.FullName,
							PluginAssemblyCodeBase = assemblyName.CodeBase,
							PluginAssemblyAbsolutePath = absoluteAssemblyPath
						});

						// We need to remove code base to avoid relative path resolving + ProbingPath attribute not being used
						assemblyName.CodeBase = null;
						
						// If normal probing cannot find the name, AssemblyResolve fires and loads
						// the file recorded in the call context.
						var assemblyCatalog = new AssemblyCatalog(Assembly.Load(assemblyName));
						// An assembly with no MEF parts is loaded but left out of the catalog.
						if (assemblyCatalog.Parts.ToList().Count > 0)
						{
							aggregateCatalog.Catalogs.Add(assemblyCatalog);

							if (_log.IsDebugEnabled)
							{
								_log.DebugFormat("Assembly: {0} successfully added into MEF catalog", assemblyCatalog.Assembly.FullName);
							}
						}
					}
					else
					{
						_log.InfoFormat("Plugins assembly path: {0} doesn't exist.", absoluteAssemblyPath);
					}
				}
				catch (ReflectionTypeLoadException ex)
				{
					// This occurs usually when plugin assemblies contain not supported classes
					// or when classes cannot be properly load because of inteface discrepancy.
					// Original interface assemblies and plugin assemblies then doesn't match.

					_log.Error(string.Format("Can't load MEF parts from assembly: {0}. See LoaderExceptions bellow. ", absoluteAssemblyPath), ex);

					// The outer exception does not carry the details of each failed type, so every
					// loader exception is logged separately.
					foreach (var loaderException in ex.LoaderExceptions)
					{
						_log.Error(string.Format("Loader exception from assembly: {0}", absoluteAssemblyPath), loaderException);
					}
				}
				catch (Exception ex)
				{
					// Continue to the next plugin - one plugin failure should no fail the whole application.
					_log.Error(string.Format("Can't load MEF parts from assembly: {0} ", absoluteAssemblyPath), ex);
				}
				finally
				{
					// Clears the slot even on failure, so a later resolve on this thread cannot be
					// mapped to this plugin's file.
					CallContext.FreeNamedDataSlot(CallContextData.Key);
				}
			}

			return aggregateCatalog;
		}

		#endregion

		#region Private members

		/// <summary>
		/// LazyCache for areas from plugin file
		/// </summary>
		private IEnumerable<PluginsArea> Areas
		{
			get
			{
				if (_areas == null)
				{
					lock (_monitor)
					{
						if (_areas == null)
						{
							// The provider is read once per loader, and changed XML files are not
							// reread later. If ReadAreas throws, _areas stays null and the next
							// call tries again.
							_areas = _pluginsProvider.ReadAreas().ToArray();
						}
					}
				}

				return _areas;
			}
		}

		/// <summary>
		/// While a plugin is loading, this answers only for that plugin's exact full name; its
		/// dependencies get null. At other times it returns an already loaded assembly with the
		/// same full name, or null if there is none.
		/// </summary>
		private static Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			try
			{
				var pluginInfo = CallContext.GetData(CallContextData.Key) as CallContextData;

				if (pluginInfo != null)
				{
					if (args.Name == pluginInfo.PluginAssemblFullName)
					{
						return Assembly.LoadFrom(pluginInfo.PluginAssemblyAbsolutePath);
					}
				}
				else
				{
					return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == args.Name);
				}

			}
			catch (Exception ex)
			{
				// The failure is logged and null is returned, so the runtime raises its usual load
				// error.
				_log.InfoFormat(string.Format("Can't resolve assembly: {0}", args.Name), ex);
			}

			return null;
		}

		private class CallContextData
		{
			public string PluginAssemblyName { get; set; }
			public string PluginAssemblyCodeBase { get; set; }
			public string PluginAssemblyAbsolutePath { get; set; }
			public string PluginAssemblFullName { get; set; }

			public static readonly string Key = "861e541f-5607-451f-8725-08c15076db7a";
		}

		#endregion
	}
}
