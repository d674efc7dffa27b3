using System;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.Topology.Pollers.Settings
{
	/// <summary>
	/// Layer 2 topology settings. They name the poller type to use for each kind of L2 data.
	/// </summary>
	[Serializable]
	[DataContract(Name = "Layer2TopologyPollerSettings", Namespace = "http://schemas.valtemex.com/2008/Topology")]

	public class Layer2TopologyPollerSettings : TopologyPollerSettings
	{
		[DataMember]
		public string VlanPollerType { get; set; }

		[DataMember]
		public string ItemsPollerType { get; set; }

		[DataMember]
		public string PortsPollerType { get; set; }

		[DataMember]
		public string CdpPollerType { get; set; }

		[DataMember]
		public string LldpPollerType { get; set; }

		[DataMember]
		public string StpPollerType { get; set; }

		/// <summary>
		/// Serializes the settings to XML string representation.
		/// </summary>
		/// <returns></returns>
		public string ToXmlString()
		{
			return SerializationHelper.ToXmlString(this);
		}

		/// <summary>
		/// Creates  <see cref="Layer2TopologyPollerSettings"/> instance from XML string representation.
		/// </summary>
		/// <param name="xml">The XML string representation of <see cref="Layer2TopologyPollerSettings"/> instance.</param>
		/// <returns></returns>
		public static Layer2TopologyPollerSettings FromXmlString(string xml)
		{
			return SerializationHelper.FromXmlString<Layer2TopologyPollerSettings>(xml);
		}
	}
}
