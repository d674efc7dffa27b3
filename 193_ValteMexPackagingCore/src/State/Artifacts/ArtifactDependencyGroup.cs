/*
 * XML model of a dependency group: repeated package elements, each with index, id and version
 * attributes; ArtifactManager maps the index to the first item of a tuple.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Packaging.Core.State.Artifacts
{
    public class ArtifactDependencyGroup
    {
        [XmlElement("package")]
        public List<ArtifactDependencyGroupItem> Packages { get; set; }
    }

    [XmlType("package")]
    public class ArtifactDependencyGroupItem
    {
        [XmlAttribute("index")]
        public int Index { get; set; }
        [XmlAttribute("id")]
        public string Id { get; set;}
        [XmlAttribute("version")]
        public string Version { get; set;}
    }
}
