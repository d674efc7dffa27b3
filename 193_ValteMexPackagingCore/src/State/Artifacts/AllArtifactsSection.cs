/*
 * XML model for the whole state document: an artifacts root whose repeated root, artifact and
 * dependencygroup elements each map, in order, to a list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Packaging.Core.State.Artifacts
{
    [XmlType("artifacts")]
    [XmlRoot("artifacts")]
    public class AllArtifactsSection
    {
        [XmlElement("root")]
        public List<ArtifactRootSpec> Roots { get; set;  }
        [XmlElement("artifact")]
        public List<Artifact> Artifacts { get; set; }

        [XmlElement("dependencygroup")]
        public List<ArtifactDependencyGroup> DependencyGroups { get; set; }

    }
}
