/*
 * Finds lazy upgrades by scanning the UpgradeInfo folder under the install path for XML files
 * whose root holds LazyUpgradeInfo elements. It parses those elements into LazyUpgradeInfo items
 * and turns each item into an ILazyUpgrade by creating the named type and calling Init with the
 * item's Configuration. The three public Get...Implementation methods differ only in the filter
 * applied to the full parsed list before instantiation. Files that fail validation, elements that
 * fail to parse and types that cannot be created or initialised are logged and skipped.
 */
using ValteMex.Orion.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Common;
using ValteMex.Common.Extensions;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Interfaces;

namespace ValteMex.Orion.Core.Common.Upgrade
{
	public class LazyUpgradeManager
	{
		private static Log log = new Log();

		private const string CoreFile = "Orion.UpgradeInfo.xml";

		/// <summary>
		/// Resolves to InstallPath\Modules\UpgradeInfo. It is recomputed on each access, so every
		/// scan uses the current InstallPath.
		/// </summary>
		private static string DataFilePath => Path.Combine(Path.Combine(OrionConfiguration.InstallPath, "Modules"), "UpgradeInfo");

		#region File Loading
		private static string[] GetAllConfigurationFiles()
		{
			log.InfoFormat("Start loading configuration files for lazy upgrade.");
			// Lists only the top level of the folder, with no extension filter. If the folder is
			// absent, Directory.GetFiles throws and nothing here catches it.
			var allFilenames = Directory.GetFiles(DataFilePath);
			log.InfoFormat("Number of found files: {0}", allFilenames.Length);
			if (log.IsDebugEnabled) {
				allFilenames.Iterate(item => log.Debug(item));
			}

			// Filter out non lazy upgradable files
			var filenames = allFilenames.Where(IsValidConfigurationFile)
				.ToArray();
			log.InfoFormat("Number of valid files: {0}", filenames.Length);
			if (log.IsDebugEnabled) {
				filenames.Iterate(item => log.Debug(item));
			}

			log.InfoFormat("End loading configuration files for lazy upgrade.");
			// Only files passing IsValidConfigurationFile are returned and parsed later.
			return filenames;
		}
		#endregion


		/// <summary>
		/// Valid when the root holds a LazyUpgradeInfo element, which ParseItems reads; any load
		/// error is logged and the file counts as invalid.
		/// </summary>
		static bool IsValidConfigurationFile(string filename)
		{
			try
			{
				// The file is fully parsed here and again later in GetLazyUpgradeInfo. A file that
				// is not XML, or that has no root, ends up in the catch and is excluded.
				return XDocument.Load(filename).Root.Elements("LazyUpgradeInfo").Any();
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Something wrong in file " + filename, ex);
				return false;
			}
		}

		public IEnumerable<ILazyUpgrade> GetUpgradeImplementationByInfo(IEnumerable<LazyUpgradeInfo> infos)
		{
			// The input is materialised once, so the filter returns the same items each time. The
			// filter ignores the items read from disk, but GetLazyUpgradeInfos still scans the
			// folder first.
			var infosArray = infos.ToArray();

			return GetLazyUpgradeImplementationByFilter(input => infosArray);
		}

		public IEnumerable<ILazyUpgrade> GetLatestUpgradeImplementation()
		{
			return GetLazyUpgradeImplementationByFilter(FilterLatestOnly);
		}

		/// <summary>
		/// Keeps one item per TypeID, the one with the highest TargetDbVersion. For example, (A,5),
		/// (A,7) and (B,3) become (A,7) and (B,3). OrderByDescending is stable, so among equal
		/// versions the item met first in the loaded list wins.
		/// </summary>
		public static IEnumerable<LazyUpgradeInfo> FilterLatestOnly(IEnumerable<LazyUpgradeInfo> input){
			return input.GroupBy(item => item.TypeID)
				.Select(group => group.OrderByDescending(item => item.TargetDbVersion).First())
				.ToArray();
		}

		public IEnumerable<ILazyUpgrade> GetAllLazyUpgradeImplementation()
		{
			return GetLazyUpgradeImplementationByFilter(item => item);
		}

		/// <summary>
		/// Narrows all parsed items with filteringFunc, then creates and initialises one
		/// ILazyUpgrade per remaining item in order. A failure drops only that item, and the result
		/// may be empty.
		/// </summary>
		private IEnumerable<ILazyUpgrade> GetLazyUpgradeImplementationByFilter(Func<IEnumerable<LazyUpgradeInfo>, IEnumerable<LazyUpgradeInfo>> filteringFunc)
		{
			log.Debug("Start loading of lazy upgrade objects.");

			var allItems = GetLazyUpgradeInfos();
			allItems = filteringFunc.Invoke(allItems);

			var retValue = new List<ILazyUpgrade>();

			foreach (var item in allItems)
			{
				try
				{
					// Failures caught below include an unresolvable type, a type that is not an
					// ILazyUpgrade, and exceptions thrown by Init, such as an incomplete
					// configuration.
					var upgrade = LoadLazyUpgrade(item.Assembly, item.TypeName);
					upgrade.Init(item.Configuration, item);
					retValue.Add(upgrade);
				}
				catch (Exception)
				{
					log.ErrorFormat("Cannot load object for lazy upgrade: assembly {0} type {1}",item.Assembly, item.TypeName);
				}
			}

			log.Debug("End loading of lazy upgrade objects.");

			return retValue;
		}

		private IEnumerable<string> GetConfigurationFiles()
		{
			log.Debug("Start loading list of configuration files for lazy upgrade.");

			var files = GetAllConfigurationFiles();

			log.DebugFormat("End loading list of configuration files for lazy upgrade. {0} files loaded.", files.Length);

			// iterate all files and print to log
			if (log.IsDebugEnabled)
			{
				files.Iterate(item => log.Debug(item));
			}

			return files;
		}

		/// <summary>
		/// Concatenates the items of each valid file in listing order. An XDocument.Load failure in
		/// GetLazyUpgradeInfo is not caught and ends the whole scan.
		/// </summary>
		public IEnumerable<LazyUpgradeInfo> GetLazyUpgradeInfos()
		{
			log.Debug("Start loading LazyUpgradyInfo items.");

			var files = GetConfigurationFiles();

			var retValue = new List<LazyUpgradeInfo>();

			foreach (var file in files)
			{
				var items = GetLazyUpgradeInfo(file);
				retValue.AddRange(items);
			}

			log.Debug("End loading LazyUpgradyInfo items.");

			return retValue;
		}

		private IEnumerable<LazyUpgradeInfo> GetLazyUpgradeInfo(string file)
		{
			log.Debug("Start loading LazyUpgradyInfo items from file " + file);

			// Covers a file that was removed between listing and loading: it contributes no items
			// instead of throwing.
			if (!File.Exists(file))
			{
				var errorMsg = "Configuration file '" + file + "' not found.";
				log.Error(errorMsg);
				return Enumerable.Empty<LazyUpgradeInfo>();
			}

			var doc = XDocument.Load(file);
			log.Debug("Configuration file loaded successfully.");

			var retValue = ParseItems(doc);

			log.Debug("End loading LazyUpgradyInfo items from file " + file);

			return retValue;
		}

		private ILazyUpgrade LoadLazyUpgrade(string assembly, string typename)
		{
			// The type is resolved from "TypeName,Assembly" and created through its parameterless
			// constructor.
			var impl = Activator.CreateInstance(TypeHelper.GetType(typename + "," + assembly, true, false)) as ILazyUpgrade;
			// The as cast yields null when the object is not an ILazyUpgrade. That null becomes an
			// InvalidOperationException, which the caller logs before skipping the item.
			if (impl == null)
			{
				string msg = String.Format("Cannot find type for assembly {0} and type {1}.", assembly, typename);
				log.Error(msg);
				throw new InvalidOperationException(msg);
			}

			return impl;
		}

		private IEnumerable<LazyUpgradeInfo> ParseItems(XDocument doc)
		{
			return ParseItems(doc, elem => new LazyUpgradeInfo(elem));
		}

		/// <summary>
		/// Reads only direct children of the root named LazyUpgradeInfo. Any element whose creation
		/// throws is logged and skipped, and the rest of the document is still parsed.
		/// </summary>
		internal static IEnumerable<LazyUpgradeInfo> ParseItems(XDocument doc, Func<XElement, LazyUpgradeInfo> elementCreateFunc)
		{
			var upgradableElements = doc.Root.Elements("LazyUpgradeInfo");
			var retValue = new List<LazyUpgradeInfo>();

			foreach (var elem in upgradableElements)
			{
				try
				{
					var item = elementCreateFunc.Invoke(elem);

					retValue.Add(item);
				}
				catch (Exception ex)
				{
					log.Error("Unable to parse LazyUpgradeInfo element." + elem.ToString(), ex);
				}
			}

			return retValue;
		}
	}
}
