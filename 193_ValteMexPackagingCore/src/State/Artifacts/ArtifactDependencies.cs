/*
 * XML model of one constraint set, with required and conflicting package specs as repeated
 * requires and conflicts elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Packaging.Core.State.Artifacts
{
    [XmlType("dependencies")]
    public class ArtifactDependencies
    {
        [XmlElement("requires")]
        public List<ArtifactPackageSpec> Requires { get; set;  }
        [XmlElement("conflicts")]
        public List<ArtifactPackageSpec> Conflicts { get; set; }
    }
}
