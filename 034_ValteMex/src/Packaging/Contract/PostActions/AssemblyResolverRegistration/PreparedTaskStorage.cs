/*
 * Holds a prepared assembly-resolver registration task in XML form, as a "preparedTask" root with
 * packageId and version elements and repeated "path" elements. GetPreparedTask turns it into an
 * IPreparedTask that exposes only the package and its paths.
 */
namespace ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlType("preparedTask")]
    [XmlRoot("preparedTask")]
    public class PreparedTaskStorage
    {
        [XmlElement("packageId")]
        public String PackageId { get; set; }

        [XmlElement("version")]
        public String Version { get; set; }

        [XmlElement("path")]
        public List<Path> Paths { get; set; }

        public IPreparedTask GetPreparedTask()
        {
            // Throws ArgumentException when packageId is missing or blank. Version is not carried
            // over, and the task receives this same Paths list rather than a copy.
            return new PreparedTask(new PackageID(this.PackageId), this.Paths);
        }

        /// <summary>
        /// Read-only after construction; callers see it only through IPreparedTask.
        /// </summary>
        private class PreparedTask : IPreparedTask
        {
            public PreparedTask(PackageID package, List<Path> paths)
            {
                Package = package;
                Paths = paths;
            }

            public PackageID Package { get; }

            public List<Path> Paths { get; }
        }
    }

    /// <summary>
    /// One name-to-target pair, stored as attributes of a "path" element.
    /// </summary>
    [XmlType("path")]
    public class Path
    {
        [XmlAttribute("name")]
        public String Name { get; set; }

        [XmlAttribute("target")]
        public String Target { get; set; }
    }
}
