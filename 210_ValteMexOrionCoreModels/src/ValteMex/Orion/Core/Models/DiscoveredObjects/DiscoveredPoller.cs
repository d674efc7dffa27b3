using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	/// <summary>
	/// A poller found usable on a net object ("N" node, ...): PollerType names it, e.g.
	/// "N.IPAddress.SNMP.Generic".
	/// </summary>
	[DataContract(Name = "DiscoveredPoller", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveredPoller : DiscoveredObjectBase
	{
		public DiscoveredPoller()
		{
		}

		public DiscoveredPoller(DiscoveredPoller poller)
			: base(poller)
		{
			ID = poller.ID;
			ProfileID = poller.ProfileID;
			NetObjectID = poller.NetObjectID;
			NetObjectType = poller.NetObjectType;
			PollerType = poller.PollerType;
		}

		[DataMember]
		public int? ID { get; set; }

		[DataMember]
		public int? ProfileID { get; set; }

		[DataMember]
		public int NetObjectID { get; set; }

		[DataMember]
		public string NetObjectType { get; set; }

		[DataMember]
		public string PollerType { get; set; }

		public override string DisplayName
		{
			get { return PollerType; }
		}

		/// <summary> A node poller hangs under the node it polls. </summary>
		public override bool IsChildOf(IDiscoveredObject parent)
		{
			var node = parent as DiscoveredNode;
			return node != null && NetObjectType == "N" && node.NodeID == NetObjectID;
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
