/*
 * Groups the known releases of one module under a name and a display name, and tracks the highest
 * release. Assigning Versions, through the constructor or when XML deserialization sets the array,
 * rescans it to recompute LatestVersion, which itself is not serialized.
 */
using System;
using System.Xml.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Model
{
    [Serializable]
    public class ModuleVersionCatalog
    {
        private ModuleVersion[] _moduleVersions;

        public ModuleVersionCatalog() { }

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
                // Reassigning the same array instance skips the rescan, so later changes to its
                // elements do not update LatestVersion.
                if (_moduleVersions != value)
                {
                    _moduleVersions = value;
                    FindLatestVersion();
                }
            }
        }

        private void FindLatestVersion()
        {
            // Reset first so that a null array leaves no stale latest entry.
            LatestVersion = null;
            if (_moduleVersions != null)
            {
                foreach (ModuleVersion moduleVersion in Versions)
                {
                    // Strict comparison keeps the earlier entry on ties: for versions 1.0, 2.0,
                    // 2.0 the first 2.0 is chosen.
                    if (LatestVersion == null || LatestVersion.Version < moduleVersion.Version)
                        LatestVersion = moduleVersion;
                }
            }
        }
    }
}
