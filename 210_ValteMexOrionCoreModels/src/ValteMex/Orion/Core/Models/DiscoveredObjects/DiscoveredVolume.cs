using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	/// <summary> A volume found on a discovered node. </summary>
	[DataContract(Name = "DiscoveredVolume", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveredVolume : DiscoveredObjectBase
	{
		[DataMember]
		public int DiscoveredNodeID { get; set; }

		[DataMember]
		public int VolumeIndex { get; set; }

		[DataMember]
		public string VolumeDescription { get; set; }

		[DataMember]
		public Enums.VolumeType VolumeType { get; set; }

		public override string DisplayName
		{
			get { return VolumeDescription; }
		}

		public override bool IsChildOf(IDiscoveredObject parent)
		{
			var node = parent as DiscoveredNode;
			return node != null && node.NodeID == DiscoveredNodeID;
		}

		public override bool IsListedAsResource
		{
			get { return false; }
		}

		public override bool IsRootObject
		{
			get { return false; }
		}
	}
}
