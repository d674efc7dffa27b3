using System;
using System.Linq;
using System.Runtime.Serialization;

using ValteMex.Orion.Common;

namespace ValteMex.Topology.Pollers.Settings
{
	/// <summary>
	/// Layer 3 topology settings. They name the poller type for each routing table source.
	/// </summary>
	[Serializable]
	[DataContract(Name = "Layer3TopologyPollerSettings", Namespace = "http://schemas.valtemex.com/2008/Topology")]
	public class Layer3TopologyPollerSettings : TopologyPollerSettings
	{
		[DataMember]
		public string Layer3PollerType { get; set; }

		[DataMember]
		public string Layer3IpRoutePollerType { get; set; }

		[DataMember]
		public string Layer3IpForwardPollerType { get; set; }

        [DataMember]
        public string Layer3IpCidrPollerType { get; set; }

        /// <summary>
        /// Serializes the settings to XML string representation.
        /// </summary>
        /// <returns></returns>
        public string ToXmlString()
        {
            return SerializationHelper.ToXmlString(this);
        }

        /// <summary>
        /// Creates  <see cref="Layer3TopologyPollerSettings"/> instance from XML string representation.
        /// </summary>
        /// <param name="xml">The XML string representation of <see cref="Layer3TopologyPollerSettings"/> instance.</param>
        /// <returns></returns>
        public static Layer3TopologyPollerSettings FromXmlString(string xml)
        {
            return SerializationHelper.FromXmlString<Layer3TopologyPollerSettings>(xml);
        }
	}
}
