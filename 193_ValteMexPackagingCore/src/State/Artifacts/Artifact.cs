/*
 * XML model of one installed package: id and version elements, one dependencies element per
 * constraint set, and datapack elements that hold deployed paths as strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Packaging.Core.State.Artifacts
{
    [XmlType("artifact")]
    public class Artifact
    {
        [XmlElement("id")]
        public string Id { get; set; }
        [XmlElement("version")]
        public string Version { get; set;}
        [XmlElement("dependencies")]
        public List<ArtifactDependencies> Dependencies { get; set; }
        [XmlElement("datapack")]
        public List<string> DataPacks { get; set; }
    }
}
