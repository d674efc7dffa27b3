using Microsoft.Win32;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.ModuleQueries;
using ValteMex.Orion.Core.Common.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Used to get info about installed modules in Orion.
	/// </summary>
	public class ModulesCollector
	{
		#region Properties

		private static readonly Log _log = new Log();
		private const string _customerGuidPath = @"Software\ValteMex.Net\ValteMex 2002\Installation";
		/// <summary>
		/// The collection is keyed by module tag; each reload swaps in a new dictionary with
		/// case-insensitive keys, so lookups ignore case after a reload.
		/// </summary>
		private static ConcurrentDictionary<string, ModuleInfo> _modulesCollection = new ConcurrentDictionary<string, ModuleInfo>();
		/// <summary>
		/// Maps a module description file's full path to its module; entries for changed, deleted
		/// or renamed files are dropped here before the reload runs.
		/// </summary>
		private static ConcurrentDictionary<string, string> _moduleToFilemapping = new ConcurrentDictionary<string, string>();
		private static readonly FileSystemWatcher _fileSystemWatcher = new FileSystemWatcher();

		/// <summary>
		/// One-shot debounce timer: each file event pushes it 500 ms ahead, so a burst of writes
		/// causes a single reload.
		/// </summary>
		private static System.Threading.Timer _timer;
		private static Guid _customerUniqueId = Guid.Empty;

		public static IDictionary<string, ModuleInfo> ModulesCollection
		{
			get { return _modulesCollection; }
			// The setter copies the given dictionary with the default comparer, so tags set this
			// way are case-sensitive until the next reload.
			set { _modulesCollection = new ConcurrentDictionary<string, ModuleInfo>(value); }
		}

		#endregion

		/// <summary>
		/// Static constructor is initializing the collection of modules
		/// </summary>
		static ModulesCollector()
		{
			// Any failure here is logged and rethrown, which makes the type unusable for the rest
			// of the process, because a failed static constructor is never retried.
			try
			{
				_log.Debug("ModulesCollector init");
				// customer info
				LoadCustomerUniqueId();

				// Load once before the watcher starts, so callers see modules even when the data
				// directory does not exist.
				ReloadModuleInfo();

				if (Directory.Exists(ModuleCollectionLoader.DataFilePath))
					WatchPath(ModuleCollectionLoader.DataFilePath, () => { ReloadModuleInfo(_modulesCollection, _moduleToFilemapping); });
			}
			catch (Exception ex)
			{
				_log.Error("Exception occurred during initialization :", ex);
				throw;
			}
		}

		/// <summary>
		/// Gets customer GUId
		/// </summary>
		public static Guid GetCustomerUniqueId()
		{
			// Returns Guid.Empty when the registry key or value is missing or cannot be parsed.
			return _customerUniqueId;
		}

		/// <summary>
		/// Gets the list of informations about all installed modules
		/// </summary>
		public static List<ModuleInfo> GetInstalledModules()
		{
			// Enumerating the dictionary keeps no fixed order; the only order this method
			// guarantees is that the module keyed "Orion" comes first.
			var moduleInfos = new List<ModuleInfo>();

			foreach (var module in _modulesCollection)
			{
				// just to have Orion up in first row
				if (module.Key.Equals("Orion", StringComparison.Ordinal))
					moduleInfos.Insert(0, module.Value);
				else
					moduleInfos.Add(module.Value);
			}

			return moduleInfos;
		}

		/// <summary>
		/// Gets the informations about specific module
		/// </summary>
		/// <param name="moduleTag">Module tag</param>
		/// <returns></returns>
		public static ModuleInfo GetModuleInfo(string moduleTag)
		{
			ModuleInfo moduleInfo;
			_modulesCollection.TryGetValue(moduleTag, out moduleInfo);
			return moduleInfo;
		}

		/// <summary>
		/// Check for module by his navigation tab name
		/// </summary>
		/// <param name="moduleTab">key of access to the module, as would you expect it been.   (not the header Label)</param>
		public static bool IsModuleInstalledbyTabName(string moduleTab)
		{
			foreach (ModuleInfo mi in _modulesCollection.Values)
			{
				// Throws if a module has a null NavigationTabName.
				if (mi.NavigationTabName.Equals(moduleTab, System.StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Check for module by his tag
		/// </summary>
		/// <param name="moduleTag">Tag of module</param>
		public static bool IsModuleInstalled(string moduleTag)
		{
			return _modulesCollection.ContainsKey(moduleTag);
		}

		/// <summary>
		/// Gets the version of the module
		/// </summary>
		/// <param name="moduleTag">Moudle tag</param>
		/// <returns>Version as string in format Major.Minor.Build Ex. "2.0.1.202"</returns>
		public static Version GetModuleVersion(string moduleTag)
		{
			ModuleInfo moduleInfo;
			Version version = null;

			if (_modulesCollection.TryGetValue(moduleTag, out moduleInfo))
			{
				try
				{
					// The Version constructor needs two to four numeric parts; a malformed string
					// is logged, and the method returns null instead of throwing.
					version = new Version(moduleInfo.Version);
				}
				catch (Exception e)
				{
					_log.ErrorFormat("Error during parsing Version: {0} for module: {1}. {2}", moduleInfo.Version, moduleTag, e);
				}
			}

			return version;
		}

		public static string GetObservabilityVersion()
		{
			// Reads the file version of the process entry assembly; GetEntryAssembly can return
			// null when the code is hosted from unmanaged code, so this assembly is used then.
			var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
			return FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
		}

		private static void WatchPath(string path, Action fileChanged)
		{
			// Only top-level *.xml files in the data directory are watched; changes in subfolders
			// cause no reload.
			_fileSystemWatcher.Path = path;
			_fileSystemWatcher.Filter = "*.xml";
			_fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
			_fileSystemWatcher.Changed += ChangedFileSystemHandler;
			_fileSystemWatcher.Deleted += ChangedFileSystemHandler;
			_fileSystemWatcher.Created += ChangedFileSystemHandler;
			_fileSystemWatcher.Renamed += RenameHandler;
			_fileSystemWatcher.IncludeSubdirectories = false;
			_fileSystemWatcher.EnableRaisingEvents = true;
			// The timer starts disabled (Infinite due time); only the file event handlers arm it.
			_timer = new System.Threading.Timer(s => fileChanged.Invoke(), null, Timeout.Infinite, Timeout.Infinite);
		}

		private static void ChangedFileSystemHandler(object s, FileSystemEventArgs e)
		{
			_log.DebugFormat("File {0} : {1}", e.FullPath, e.ChangeType);

			if (e.ChangeType == WatcherChangeTypes.Changed || e.ChangeType == WatcherChangeTypes.Deleted)
			{
				if (_moduleToFilemapping.ContainsKey(e.FullPath))
				{
					_log.DebugFormat("Removing file from modules mapping list....");
					string dummy;
					_moduleToFilemapping.TryRemove(e.FullPath, out dummy);
				}
			}

			// Created events do not touch the mapping; every event type still re-arms the 500 ms
			// reload.
			_timer.Change(500, Timeout.Infinite);
		}

		private static void RenameHandler(object s, RenamedEventArgs e)
		{
			_log.DebugFormat("Renamed file handler: {0} to {1}", e.OldFullPath, e.FullPath);
			string dummy;
			// The old path is dropped; the new path is picked up by the reload the timer triggers.
			_moduleToFilemapping.TryRemove(e.OldFullPath, out dummy);
			_timer.Change(500, Timeout.Infinite);
		}

		private static void ReloadModuleInfo()
		{
			ReloadModuleInfo(_modulesCollection, _moduleToFilemapping);
		}

		private static void ReloadModuleInfo(ConcurrentDictionary<string, ModuleInfo> modules, ConcurrentDictionary<string, string> mapping)
		{
			try
			{
				var loader = new ModuleCollectionLoader();
				var tokenSubstitutionWrapper = new TokenSubstitutionWrapper();
				IQueryFactory factory = new QueryFactory();
				IModuleQueriesProviderComposite moduleQueriesProviderComposite = new ModuleQueriesProviderComposite(factory, tokenSubstitutionWrapper);

				var m = loader.Load(modules, mapping, moduleQueriesProviderComposite);
				// The whole reference is replaced atomically, so readers see either the old set or
				// the new one and never a half-filled dictionary.
				Interlocked.Exchange(ref _modulesCollection, new ConcurrentDictionary<string, ModuleInfo>(m, StringComparer.OrdinalIgnoreCase));
			}
			catch (Exception ex)
			{
				// On failure the previous collection stays in place.
				_log.Error("Failed to reload module information.", ex);
			}
		}

		// Customer info
		private static void LoadCustomerUniqueId()
		{
			RegistryKey key = null;
			try
			{
				key = Registry.LocalMachine.OpenSubKey(_customerGuidPath);
				if (key != null)
				{
					// Throws if the value is missing or not a GUID; the catch below logs that and
					// leaves the id as Guid.Empty.
					_customerUniqueId = new Guid(key.GetValue("CustomerGuid").ToString());
				}
			}
			catch (Exception ex)
			{
				_log.Error("Error getting customer GUID", ex);
			}
			finally
			{
				if (key != null)
				{
					key.Close();
				}
			}
		}
	}
}
