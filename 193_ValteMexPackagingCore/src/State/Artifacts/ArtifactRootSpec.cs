/*
 * XML model of a root: a package id and an exact version string, stored as attributes.
 */
using System.Xml.Serialization;

namespace ValteMex.Packaging.Core.State.Artifacts
{
    public class ArtifactRootSpec
    {
        [XmlAttribute("packageid")]
        public string PackageId { get; set;}
        [XmlAttribute("version")]
        public string Version { get; set;}
    }
}
