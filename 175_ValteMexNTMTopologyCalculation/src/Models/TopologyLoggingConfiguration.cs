/*
 * Holds a data-driven logging configuration as XML text, which FromConfig loads from a file; the
 * default instance carries an empty string.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    [Serializable]
    [DataContract(Name = "TopologyLoggingConfiguration",
        Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    [XmlRoot("TopologyLoggingConfiguration")]
    public class TopologyLoggingConfiguration
    {
        public TopologyLoggingConfiguration()
        {
            DataDrivenLoggingConfigurationXml = string.Empty;
        }

        [DataMember(Name = "DataDrivenLoggingConfigurationXml")]
        public string DataDrivenLoggingConfigurationXml { get; set; }

        /// <summary>
        /// A missing file, or any failure while reading or parsing, yields the default instance, so
        /// callers never get an exception or null.
        /// </summary>
        public static TopologyLoggingConfiguration FromConfig(string path)
        {
            if (!File.Exists(path))
            {
                return new TopologyLoggingConfiguration();
            }

            try
            {
                // Documents containing a DTD are rejected and no external resources are resolved,
                // so such files fall back to the default.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                XDocument doc;
                using (var reader = XmlReader.Create(path, settings))
                {
                    doc = XDocument.Load(reader);
                }
                // The stored text is the reformatted document from XDocument.ToString, which omits
                // the XML declaration.
                return new TopologyLoggingConfiguration {DataDrivenLoggingConfigurationXml = doc.ToString()};
            }
            catch
            {
                return new TopologyLoggingConfiguration();
            }
        }
    }
}
