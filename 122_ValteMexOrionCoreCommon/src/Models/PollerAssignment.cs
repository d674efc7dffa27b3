using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// A poller assigned to one network object: the poller type (for example "N.Details.SNMP.Generic")
	/// on the object named by its type ("N", "I", "V") and ID. Successor of <see cref="Poller"/>.
	/// </summary>
	[Serializable]
	[DataContract(Name = "PollerAssignment", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class PollerAssignment : IGetIdentifier<int>
	{
		public PollerAssignment()
		{
			Enabled = true;
		}

		public PollerAssignment(string netObjectType, int netObjectID, string pollerType)
			: this()
		{
			NetObjectType = netObjectType;
			NetObjectID = netObjectID;
			PollerType = pollerType;
		}

		/// <summary>
		/// Database unique PollerID; 0 until the assignment is stored.
		/// </summary>
		[DataMember(Order = 1)]
		public int PollerID { get; set; }

		[DataMember]
		public string PollerType { get; set; }

		/// <summary>
		/// N (node), I (interface), V (volume) or a module's own object type.
		/// </summary>
		[DataMember]
		public string NetObjectType { get; set; }

		[DataMember]
		public int NetObjectID { get; set; }

		[DataMember]
		public bool Enabled { get; set; }

		public int ID
		{
			get { return PollerID; }
		}

		/// <summary>
		/// The net object as its identifier is written elsewhere, for example "N:5".
		/// </summary>
		public string ComposeNetObjectIdentifier()
		{
			return string.Format("{0}:{1}", NetObjectType, NetObjectID);
		}

		public override string ToString()
		{
			return string.Format("PollerAssignment: PollerID:{0} PollerType:'{1}' NetObject:'{2}' Enabled:{3}",
				PollerID, PollerType, ComposeNetObjectIdentifier(), Enabled);
		}
	}
}
