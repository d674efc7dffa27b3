namespace ValteMex.Orion.ActiveDiagnostics.Core.Pollers
{
    using System;
    using System.Xml.Serialization;

    using ValteMex.Orion.ActiveDiagnostics.Engine;
    

    /// <summary>
    /// Serializable config for one poller type; the two limits come from XML attributes and the
    /// SWIS query from a child element. A limit of zero means that limit is not enforced, so code
    /// that reads these must treat zero as unlimited, not as "none allowed".
    /// </summary>
    [Serializable]
    public class ProductPollingDiagnosticConfig : PluginDiagnosticConfig
    {
        #region Properties

        /// <summary>
        /// XML configuration constant. Defines the maxinum limit on one engine for the specific type of xml element.
        /// If zero value, then the poller does not have this limitation.
        /// </summary>
        [XmlAttribute("MaxElementsPerEngine")]
        public int MaxElementsPerEngine { get; set; }

        /// <summary>
        /// XML configuration constant. Defines the maxinum limit accross the installation for a specific type of xml element.
        /// If zero value, then the poller does not have this limitation.
        /// </summary>
        [XmlAttribute("MaxElementsPerInstall")]
        public int MaxElementsPerInstall { get; set; }

        /// <summary>
        /// Gets or sets the SWIS query that specifies what to poll.
        /// </summary>
        [XmlElement("SwisQuery")]
        public string SwisQuery { get; set; }

        #endregion
    }
}
