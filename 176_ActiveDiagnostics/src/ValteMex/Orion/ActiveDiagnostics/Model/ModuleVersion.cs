/*
 * Describes one module release for XML serialization: a name, a version and nested dependency
 * releases. The Version object is kept out of the XML and is written instead through
 * VersionString, which turns it into text and parses it back, so the element still appears as
 * Version.
 */
using System;
using System.Xml.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Model
{
    [Serializable]
    public class ModuleVersion
    {
        public ModuleVersion() { }

        public ModuleVersion(string moduleName, Version version, params ModuleVersion[] dependencies)
        {
            ModuleName = moduleName;
            Version = version;
            // A null params array becomes empty, so this constructor always leaves Dependencies
            // non-null; the parameterless constructor leaves it null.
            Dependencies = dependencies ?? new ModuleVersion[0];
        }

        [XmlElement]
        public string ModuleName { get; set; }

        [XmlIgnore]
        public Version Version { get; set; }

        [XmlElement("Version")]
        public string VersionString
        {
            get { return Version?.ToString(); }
            set
            {
                // Empty or missing text gives a null Version; other text must parse, as "1.2.3"
                // does, or new Version throws.
                if (string.IsNullOrEmpty(value))
                    Version = null;
                else
                    Version = new Version(value);
            }
        }

        [XmlElement("Dependency")]
        public ModuleVersion[] Dependencies { get; set; }
    }
}
