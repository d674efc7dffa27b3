/*
 * Holds the settings for a topology calculation: phase definitions, deduplicator and result
 * processor names, and key/value provider settings. It is loaded either by XmlSerializer through
 * FromConfig or by a data contract serializer. Both paths end in CheckResultProcessors, which
 * fills in the default processor list when none is given. FromConfig calls it explicitly, and
 * OnDeserialized covers data contract loading, where the constructor does not run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Configuration class for topology calculation.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "CalculationConfiguration")]
    [DataContract(Name = "CalculationConfiguration", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class CalculationConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationConfiguration"/> class.
        /// </summary>
        public CalculationConfiguration()
        {
            PhaseConfigurations = new List<PhaseConfiguration>();
            Deduplicators = new List<string>();
            DataProviderConfig = new List<ProviderConfig>();
            ResultProcessors = new List<string>();
        }

        [DataMember(Name = "PhaseConfigurations")]
        [XmlArray(ElementName = "PhaseConfigurations")]
        public List<PhaseConfiguration> PhaseConfigurations { get; set; }

        [DataMember(Name = "Deduplicators")]
        [XmlArray(ElementName = "Deduplicators")]
        public List<string> Deduplicators { get; set; }

        /// <summary>
        /// Key/value settings read by generators. IpByIdGenerator, for example, looks up the
        /// ProvideAlternativeIPs key here.
        /// </summary>
        [DataMember(Name = "DataProviderConfig")]
        [XmlArray(ElementName = "DataProviderConfig")]
        public List<ProviderConfig> DataProviderConfig { get; set; }

        [DataMember(Name = "ResultProcessors", IsRequired = false)]
        [XmlArray(ElementName = "ResultProcessors", IsNullable = false)]
        public List<string> ResultProcessors { get; set; }


        public static CalculationConfiguration FromConfig(string path)
        {
            // File.Exists also returns false for a null or empty path, or for one the caller
            // cannot access, so those cases raise this exception too.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Can't find calculation config.");
            }

            using (var reader = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                var deserializer = new XmlSerializer(typeof(CalculationConfiguration));
                var result = (CalculationConfiguration)deserializer.Deserialize(xmlReader);
                result.CheckResultProcessors();
                return result;
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            CheckResultProcessors();
        }

        /// <summary>
        /// A null list becomes empty, and an empty list receives seven default processors in a
        /// fixed order. A non-empty list is kept as given, so a configuration naming only
        /// L2LinksProcessor runs just that one.
        /// </summary>
        private void CheckResultProcessors()
        {
            if (ResultProcessors == null)
            {
                ResultProcessors = new List<string>();
            }

            if (ResultProcessors.Count == 0)
            {
                ResultProcessors.AddRange(new[]
                {
                    KnownCalculationResultProcessors.CalculationNodesProcessor,
                    KnownCalculationResultProcessors.VirtualizationRolesProcessor,
                    KnownCalculationResultProcessors.NetworkSegmentProcessor,
                    KnownCalculationResultProcessors.L2LinksProcessor,
                    KnownCalculationResultProcessors.L3LinksProcessor,
                    KnownCalculationResultProcessors.VmLinksProcessor,
                    KnownCalculationResultProcessors.NetworkSegmentLinksProcessor,
                });
            }
        }
    }
}
