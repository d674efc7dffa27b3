namespace ValteMex.Orion.ActiveDiagnostics.VMAN
{
    using System;
    using System.Xml.Serialization;

    using ValteMex.Orion.ActiveDiagnostics.Common;

    /// <summary>
    /// Class represents VMAN suite configuration
    /// </summary>
    [Serializable]
    public class VmanSuiteConfig
    {
        /// <summary>
        /// Gets or sets the over provisioned CPU threshold.
        /// </summary>
        /// <value>
        /// The over provisioned CPU threshold.
        /// </value>
        [XmlElement]
        public int OverProvisionedCPUThreshold { get; set; }

        /// <summary>
        /// Gets or sets the over provisioned memory threshold.
        /// </summary>
        /// <value>
        /// The over provisioned memory threshold.
        /// </value>
        [XmlElement]
        public int OverProvisionedMemoryThreshold { get; set; }
    }
}
