/*
 * Upgrades registered XML config files by replaying versioned merge scripts stored as resources.
 * Initialize must run first; it supplies the map from config key to file path, the installed
 * version and the resource manager. Execute then handles each config in turn: it gathers the
 * resources named after the config's key, sorts them by version, and merges every script newer
 * than the installed version into the file.
 */
#region Using

using System;
using System.Resources;
using System.Collections.Generic;
using System.Threading;
using ValteMex.NTM.Common.CodeStructures;
using System.Text.RegularExpressions;
using System.Xml;
using System.Linq;
using ValteMex.Logging;

#endregion

namespace ValteMex.NTM.Common.UpdateScheme
{
	public sealed class XmlMergeUpdate : IUpdate
	{
		private Dictionary<string, string> registeredConfigs = new Dictionary<string, string>();
		private bool initialized;
		private Version currentVersion;
		private ResourceManager resourceManager;

		public string Name { get { return "XmlMergeUpdate"; } }

		public void Initialize(GenericServiceContainer initDataContainer)
		{
			if (initDataContainer == null)
				throw new ArgumentNullException("initDataContainer");

			registeredConfigs = initDataContainer.GetService<Dictionary<string, string>>();
			currentVersion = initDataContainer.GetService<Version>();
			resourceManager = initDataContainer.GetService<ResourceManager>();
			if (registeredConfigs == null || currentVersion == null || resourceManager == null)
				throw new ArgumentException("initDataContainer does not have required services");
			initialized = true;
		}

		public void Execute()
		{
			if (!initialized)
				throw new InvalidOperationException("not initialized");

			var merger = new DefaultXmlMerger();

			// One enumerator serves every config, so the Reset after each scan lets the next
			// config search all resources again.
			var enumerator = resourceManager.GetResourceSet(Thread.CurrentThread.CurrentCulture, true, true).GetEnumerator();
			foreach (var config in registeredConfigs)
			{
				// Matches names such as Roles_2_9, meaning the key followed by two or more
				// underscore-separated numbers. Version accepts at most four parts, so a longer
				// suffix throws during sorting.
				var regex = new Regex(String.Format("^{0}_\\d+(_\\d+)+$", config.Key));
				var baseDoc = new XmlDocument();
				baseDoc.Load(config.Value);

				var svn_res = new Dictionary<string,string>();
				while(enumerator.MoveNext())
				{
					string resName = enumerator.Key as string;
					if (string.IsNullOrEmpty(resName) || !regex.IsMatch(resName))
						continue;
					svn_res.Add(resName, enumerator.Value as string);
				}
				enumerator.Reset();

				// Scripts are sorted by Version, not by string, so 2_10 comes after 2_9. The
				// version starts after the key and the underscore that follows it.
				foreach(var res in svn_res.OrderBy(i=> new Version(i.Key.Substring(config.Key.Length + 1).Replace('_', '.'))))
				{
					// Example: with installed version 2.2 and scripts 2_1, 2_9 and 2_10, only 2.9
					// and then 2.10 are merged.
					if(currentVersion < new Version(res.Key.Substring(config.Key.Length + 1).Replace('_','.')))
					{	
						var mergingDoc = new XmlDocument();
						mergingDoc.LoadXml(res.Value);
						baseDoc = merger.Merge(mergingDoc, baseDoc);
						// Saving after each script keeps earlier upgrades on disk if a later one
						// throws.
						baseDoc.Save(config.Value);
					}
				}
			}
		}
	}
}
