/*
 * Describes module versions and per-module catalogs of them in a shape the XML serializer can read
 * and write, storing Version as a string element. Assigning a new Versions array makes a catalog
 * recompute LatestVersion. The internal model subclass starts its SelectedVersion at that latest
 * version.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Model
{
	[Serializable]
	public class ModuleVersion
	{
		public ModuleVersion()
		{
		}

		public ModuleVersion(string moduleName, Version version, params ModuleVersion[] dependencies)
		{

			ModuleName = moduleName;
			Version = version;
			// A null dependency list becomes an empty array, so callers can flatten dependencies
			// without null checks.
			Dependencies = dependencies ?? new ModuleVersion[0];
		}

		[XmlElement]
		public string ModuleName { get; set; }

		[XmlIgnore]
		public Version Version { get; set; }

		[XmlElement("Version")]
		public string VersionString
		{
			get { return Version != null ? Version.ToString() : null; }
			set
			{
				// Null or empty text clears the version. Other text is parsed, so "2.1.0" becomes
				// 2.1.0, and malformed text throws.
				if (string.IsNullOrEmpty(value))
				{
					Version = null;
					return;
				}

				Version = new Version(value);
			}
		}

		[XmlElement("Dependency")]
		public ModuleVersion[] Dependencies { get; set; }
	}

	[Serializable]
	public class ModuleVersionCatalog
	{
		private ModuleVersion[] _moduleVersions;

		public ModuleVersionCatalog()
		{
		}

		public ModuleVersionCatalog(string moduleName, string friendlyName, params ModuleVersion[] versions)
		{
			ModuleName = moduleName;
			FriendlyName = friendlyName;
			Versions = versions;
		}

		[XmlElement]
		public string ModuleName { get; set; }

		[XmlElement]
		public string FriendlyName { get; set; }

		[XmlIgnore]
		public ModuleVersion LatestVersion { get; set; }

		[XmlElement("ModuleVersion")]
		public ModuleVersion[] Versions
		{
			get { return _moduleVersions; }
			set
			{
				// Only a different array reference triggers recomputation; editing elements in
				// place leaves LatestVersion as it was.
				if (_moduleVersions != value)
				{
					_moduleVersions = value;
					FindLatestVersion();
				}
			}
		}

		private void FindLatestVersion()
		{
			LatestVersion = null;

			if (_moduleVersions != null)
			{
				foreach (var version in Versions)
				{
					// The strict comparison keeps the first of equal versions, so for 1.0, 2.0,
					// 2.0 the first 2.0 wins.
					if (LatestVersion == null || LatestVersion.Version < version.Version)
					{
						LatestVersion = version;
					}
				}
			}
		}
	}

	internal class ModuleVersionCatalogModel : ModuleVersionCatalog
	{
		public ModuleVersionCatalogModel(string moduleName, string friendlyName, params ModuleVersion[] versions)
			: base(moduleName, friendlyName, versions)
		{
			SelectedVersion = LatestVersion;
		}

		public ModuleVersionCatalogModel(ModuleVersionCatalog catalog)
			: base(catalog.ModuleName, catalog.FriendlyName, catalog.Versions.ToArray())
		{
			SelectedVersion = LatestVersion;
		}

		public ModuleVersion SelectedVersion { get; set; }
	}
}
