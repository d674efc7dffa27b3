/*
 * Holds plain data records for topology polling and network discovery, with little behaviour of
 * their own. Poll results for a node share the empty PollingEntry base, so they can be handled as
 * one kind. The etherchannel records carry per-interface aggregation rows and the links between
 * two nodes. The discovery records are data contracts whose member names form the serialized
 * shape, and several convert to and from platform types through explicit operators that copy
 * fields one by one. DiscoveredNodeEntry also picks a display name and orders roles, and
 * DiscoveryHistory keeps its per-node results as XML text in Description.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ValteMex.NPM.Common.Models;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Credentials;
using SNMPVersion = ValteMex.Orion.Core.Models.Credentials.SNMPVersion;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Topology.Common.Interfaces;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.VIM.Common;
using ValteMex.Common.Snmp;
using ValteMex.Orion.Common;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.NTM.Data.Models.Topology
{
	public class NodeIPAddress : PollingEntry
	{
		/// <summary>
		/// Stores the arguments as given; index is nullable, so a caller with no interface index
		/// passes null and InterfaceIndex stays null.
		/// </summary>
		public NodeIPAddress(int nodeId, string ipAddress, string subnetMask, int? index, Guid nIPAddress)
		{
			this.NodeId = nodeId;
			this.IPAddress = ipAddress;
			this.SubnetMask = subnetMask;
			this.NIPAddress = nIPAddress;
			this.InterfaceIndex = index;
		}

		public int NodeId { get; set; }

		public string IPAddress { get; set; }

		public string SubnetMask { get; set; }

		public int? InterfaceIndex { get; set; }

		public Guid NIPAddress { get; set; }
	}

	public class NodeMACAddress : PollingEntry
	{
		public NodeMACAddress(int nodeId, string mac, DateTime dateTime)
		{
			this.NodeId = nodeId;
			this.MAC = mac;
			this.DateTime = dateTime;
		}

		public int NodeId { get; set; }

		public string MAC { get; set; }

		public DateTime DateTime { get; set; }
	}

	/// <summary>
	/// Has no constructor, so NodeId and Role keep their defaults until set, usually through an
	/// object initializer.
	/// </summary>
	public class NodeRoleEntry : PollingEntry
	{
		public int NodeId { get; set; }

		public NodeRole Role { get; set; }
	}

	public class PortInterfaceMapEntry : PollingEntry
	{
		/// <summary>
		/// vlanId may be null when the port-to-interface mapping has no VLAN value to record.
		/// </summary>
		public PortInterfaceMapEntry(int nodeId, int portId, int ifIndex, int? vlanId)
		{
			this.NodeId = nodeId;
			this.PortID = portId;
			this.IfIndex = ifIndex;
			this.VlanID = vlanId;
		}

		public int NodeId { get; set; }

		public int PortID { get; set; }

		public int IfIndex { get; set; }

		public int? VlanID { get; set; }
	}

	public class RouterEntry : PollingEntry
	{
		#region Constructors

		/// <summary>
		/// Keeps the caller's lists by reference rather than copying them, so later changes to
		/// subnets or routingData show through; the private setters stop reassignment but not
		/// changes to list contents.
		/// </summary>
		public RouterEntry(int nodeId, List<Subnet> subnets, List<RouteTableData> routingData)
		{
			this.NodeId = nodeId;
			this.Subnets = subnets;
			this.RoutingData = routingData;
		}

		#endregion Constructors

		#region Properties

		public int NodeId { get; private set; }
		public List<Subnet> Subnets { get; private set; }
		public List<RouteTableData> RoutingData { get; private set; }

		#endregion Properties
	}

	/// <summary>
	/// Empty base class with no members; it only gives the different poll result records a common
	/// type.
	/// </summary>
	public abstract class PollingEntry
	{
	}

	public class VlanEntry : PollingEntry
	{
		public int NodeId { get; set; }

		public List<VlanItem> Vlans { get; set; }

		/// <summary>
		/// A null vlans argument yields an empty list, and any other sequence is copied into a new
		/// list, so Vlans is not null right after construction and later changes to the source
		/// sequence do not reach it.
		/// </summary>
		public VlanEntry(int nodeId, IEnumerable<VlanItem> vlans)
		{
			NodeId = nodeId;
			Vlans = vlans == null ? new List<VlanItem>() : new List<VlanItem>(vlans);
		}
	} 
}


namespace ValteMex.NTM.Data.Models.Topology.Etherchannel
{
	public class EtherchannelEntry
	{
		public int EtherchannelId { get; set; }

		/// <summary>
		/// Created empty by the constructor; ToString reads its Count, so replacing it with null
		/// makes ToString throw.
		/// </summary>
		public List<int> Links { get; set; }

		public int SourceNodeId { get; set; }

		public int SourceInterfaceId { get; set; }

		public int TargetNodeId { get; set; }

		public EtherchannelType ChannelType { get; set; }

		public int TargetInterfaceId { get; set; }

		public EtherchannelEntry()
		{
			Links = new List<int>();
		}

		/// <summary>
		/// Builds one line from the channel type, both node/interface pairs and the number of
		/// links, for example source 10/3, target 12/7 and a links count of 2.
		/// </summary>
		public override string ToString()
		{
			return string.Format(
				"Type: {0}; Source Node/Interface: {1}/{2}: Target Node/Interface; {3}/{4}; Links count: {5}", ChannelType,
				SourceNodeId, SourceInterfaceId, TargetNodeId, TargetInterfaceId, Links.Count);
		}
	}

	public class PagpProtocolConfigEntry
	{
		public int NodeId { get; set; }
		public int IfIndex { get; set; }
		public int InterfaceId { get; set; }
		public int OperationMode { get; set; }
		public int PortState { get; set; }
		public string PartnerDeviceId { get; set; }
		public int PartnerIfIndex { get; set; }
		public int PartnerGroupIfIndex { get; set; }
		public string PartnerDeviceName { get; set; }
		public string PartnerPortName { get; set; }

		/// <summary>
		/// Leaves every field at its default, for filling property by property.
		/// </summary>
		public PagpProtocolConfigEntry()
		{
		}

		/// <summary>
		/// InterfaceId is not a parameter here, so it stays 0 until assigned separately.
		/// </summary>
		public PagpProtocolConfigEntry(int nodeId, int ifIndex, int operationMode, int portState, string partnerDeviceId, int partnerIfIndex, int partnerGroupIfIndex, string partnerDeviceName, string partnerPortName)
		{
			NodeId = nodeId;
			IfIndex = ifIndex;
			OperationMode = operationMode;
			PortState = portState;
			PartnerDeviceId = partnerDeviceId;
			PartnerIfIndex = partnerIfIndex;
			PartnerGroupIfIndex = partnerGroupIfIndex;
			PartnerDeviceName = partnerDeviceName;
			PartnerPortName = partnerPortName;
		}
	}

	public class PagpEtherChannelEntry
	{
		public int NodeId { get; set; }

		public int IfIndex { get; set; }

		public int GroupIfIndex { get; set; }

		public int EthcOperationMode { get; set; }

		public PagpEtherChannelEntry(int nodeId, int ifIndex, int groupIfIndex, int ethcOperationMode)
		{
			NodeId = nodeId;
			IfIndex = ifIndex;
			GroupIfIndex = groupIfIndex;
			EthcOperationMode = ethcOperationMode;
		}

		/// <summary>
		/// Parameterless form leaves all four values at 0 for callers that set properties one at a
		/// time.
		/// </summary>
		public PagpEtherChannelEntry()
		{
		}
	}

	public class Dot3adAggPortTableEntry
	{
		public int NodeId { get; set; }
		public int IfIndex { get; set; }
		public int InterfaceId { get; set; }
		public int ActorAdminKey { get; set; }
		public bool AggregateOrIndividual { get; set; }
		public int SelectedAggID { get; set; }
		public bool PortStatus { get; set; }
		public bool PartnerPortStatus { get; set; }

		/// <summary>
		/// The other fields come straight from the arguments, but InterfaceId is not among them and
		/// remains 0 until set afterwards.
		/// </summary>
		public Dot3adAggPortTableEntry(int nodeId, int ifIndex, int actorAdminKey, bool aggregateOrIndividual, int selectedAggID, bool portStatus, bool partnerPortStatus)
		{
			this.NodeId = nodeId;
			this.ActorAdminKey = actorAdminKey;
			this.IfIndex = ifIndex;
			this.AggregateOrIndividual = aggregateOrIndividual;
			this.SelectedAggID = selectedAggID;
			this.PortStatus = portStatus;
			this.PartnerPortStatus = partnerPortStatus;
		}
	}

	public class Dot3adAggTableEntry
	{
		public int NodeId { get; set; }
		public int IfIndex { get; set; }
		public int InterfaceId { get; set; }
		public int ActorAdminKey { get; set; }
		public string MacAddress { get; set; }
		public string PartnerSystemID { get; set; }

		/// <summary>
		/// As with the port table entry, InterfaceId is left at 0 by this constructor and must be
		/// set on its own.
		/// </summary>
		public Dot3adAggTableEntry(int nodeId, int ifIndex, int actorAdminKey, string macAddress, string partnerSystemID)
		{
			this.NodeId = nodeId;
			this.IfIndex = ifIndex;
			this.ActorAdminKey = actorAdminKey;
			this.MacAddress = macAddress;
			this.PartnerSystemID = partnerSystemID;
		}
	}
}
namespace ValteMex.NTM.Data.Models.Discovery
{
	/// <summary>
	/// Adds a guest address list to the base discovery node; the parameterless constructor makes it
	/// empty, so callers can add to it directly.
	/// </summary>
	public class NtmVimDiscoveryPluginNode : VimDiscoveryPluginNode
	{
		#region Properties

		public List<string> GuestAddresses { get; set; }

		#endregion

		public NtmVimDiscoveryPluginNode()
		{
			GuestAddresses = new List<string>();
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so GuestAddresses starts empty, then
		/// copies the base values by assignment one by one.
		/// </summary>
		public NtmVimDiscoveryPluginNode(VimDiscoveryPluginNode node)
			: this()
		{
			Id = node.Id;
			IpAddresses = node.IpAddresses;
			IsVMWareEsx = node.IsVMWareEsx;
			NodeId = node.NodeId;
			ParentVCenterIp = node.ParentVCenterIp;
			Platform = node.Platform;
			ProductName = node.ProductName;
			ProductVersion = node.ProductVersion;
			ProfileId = node.ProfileId;
			ServiceUriId = node.ServiceUriId;
			CredentialId = node.CredentialId;

			// Only when the source is itself an NtmVimDiscoveryPluginNode is its GuestAddresses
			// taken over, and then both nodes share the same list object; from a plain base node
			// the list stays empty.
			NtmVimDiscoveryPluginNode ntmNode = node as NtmVimDiscoveryPluginNode;
			if (ntmNode != null)
			{
				GuestAddresses = ntmNode.GuestAddresses;
			}
		}
	}

	/// <summary>
	/// Discovered node record serialized as a data contract with short member names such as ID and
	/// IP; only members marked DataMember are included, so IPAddress, MergedStatus, CustomName,
	/// IPAddresses and similar properties are left out. Changing a Name or the namespace changes
	/// the serialized form, and payloads written before the change no longer map onto it.
	/// </summary>
	[Serializable]
	[DataContract(Name = "DiscoveredNodeEntry", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	public class DiscoveredNodeEntry
	{
		#region Public Properties

		[DataMember(Name = "ID")] public int NodeID { get; set; }

		[DataMember(Name = "PID")] public int? ProfileID { get; set; }

		/// <summary>
		/// Not a data member itself; it is carried through the IP string property below.
		/// </summary>
		public IPAddress IPAddress { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "IP")]
		public string IP
		{
			get
			{
				return IPAddress != null ? IPAddress.ToString() : null;
			}
			set
			{
				IPAddress ipAddress;
				bool state = IPAddress.TryParse(value, out ipAddress);
				IPAddress = state ? ipAddress : null;
			}
		}

		[DataMember(Name = "SV")] public SNMPVersion SnmpVersion { get; set; }

		[DataMember(Name = "ST")] public DiscoveredNodeSubType SubType { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "CID")] public int? CredentialId { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "HN")] public string HostName { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "DNS")] public string DNS { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "OID")] public string SysObjectId { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "V")] public string Vendor { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "VI")] public string VendorIcon { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "M")] public string MachineType { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "SD")] public string SysDescription { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "SN")] public string SysName { get; set; }

		/// <summary>
		/// EmitDefaultValue=false omits a SysServices of 0, and reading a payload without it also
		/// yields 0, so the value still round-trips.
		/// </summary>
		[DataMember(EmitDefaultValue = false, Name = "SS")] public int SysServices { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "L")] public string Location { get; set; }

		[DataMember(EmitDefaultValue = false, Name = "C")] public string Contact { get; set; }

		public int InvolvedConnectionsCount { get; set; }

		public int? MergingCriteria { get; set; }

		public MergedStatus? MergedStatus { get; set; }

		public DateTime? LastUpdateUtc { get; set; }

		public List<CustomProperty> CustomProperties { get; set; }

		/// <summary>
		/// [NonSerialized] keeps this list out of binary serialization, and it has no DataMember,
		/// so after either kind of deserialization it is null until OnDeserializedMethod replaces
		/// it.
		/// </summary>
		[NonSerialized] 
		private List<string> _ipAddresses;
		public List<string> IPAddresses
		{ 
			get
			{
				return _ipAddresses;
			}
			set
			{
				_ipAddresses = value;
			}
		}
		[DataMember(Name = "R")] 
		public List<NodeRole> Roles { get; set; }
		
		public NodeRole? PrimaryRole { get; set; }

		/// <summary>
		/// Picks the first usable name in the order CustomName, SysName, HostName, IP. CustomName
		/// only needs to be non-empty, while SysName and HostName are skipped when blank after
		/// trimming but are returned untrimmed. For example, CustomName null, SysName "   " and
		/// HostName "sw1" gives "sw1"; with all three empty, the IP text or null is returned.
		/// </summary>
		public string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(CustomName))
					return CustomName;

				if (!string.IsNullOrEmpty((SysName ?? string.Empty).Trim()))
					return SysName;

				if (!string.IsNullOrEmpty((HostName ?? string.Empty).Trim()))
					return HostName;

				return IP;
			}
		}

		public bool IsEditedByUser { get; set; }

		public string CustomName { get; set; }

		public string NamesHistory { get; set; }

		public string SerialNumber { get; set; }
		public string ServiceTag { get; set; }

		#endregion

		#region Constructors
		/// <summary>
		/// Starts every list empty, so callers can add custom properties, roles and addresses
		/// without null checks.
		/// </summary>
		public DiscoveredNodeEntry()
		{
			CustomProperties = new List<CustomProperty>();
			Roles = new List<NodeRole>();
			_ipAddresses = new List<string>();
		}

		/// <summary>
		/// Chains to the parameterless constructor for empty lists, then copies the node's identity
		/// and SNMP details; roles, custom properties, merge state and user-edit values stay at
		/// their defaults.
		/// </summary>
		public DiscoveredNodeEntry(DiscoveredNode node)
			: this()
		{
			ProfileID = node.ProfileID;
			NodeID = node.NodeID;
			IPAddress = node.IP;
			HostName = node.HostName;
			DNS = node.DNS;
			SysObjectId = node.SysObjectId;
			Vendor = node.Vendor;
			VendorIcon = node.VendorIcon;
			MachineType = node.MachineType;
			SysDescription = node.SysDescription;
			CredentialId = node.CredentialId;
			SnmpVersion = node.SnmpVersion;
			SysName = node.SysName;
			SubType = node.SubType;
			Location = node.Location;
			Contact = node.Contact;
			SysServices = node.SysServices;
		}

		#endregion

		#region Public static methods

		/// <summary>
		/// Copies the same fields back into a new DiscoveredNode, and a null ProfileID becomes 0,
		/// so an entry → node → entry trip turns a null profile into 0. Roles, the custom name and
		/// other fields with no counterpart are dropped.
		/// </summary>
		public static explicit operator DiscoveredNode(DiscoveredNodeEntry discoveredNodeEntry)
		{
			return new DiscoveredNode
			{
				ProfileID = discoveredNodeEntry.ProfileID ?? 0,
				NodeID = discoveredNodeEntry.NodeID,
				IP = discoveredNodeEntry.IPAddress,
				HostName = discoveredNodeEntry.HostName,
				DNS = discoveredNodeEntry.DNS,
				SysObjectId = discoveredNodeEntry.SysObjectId,
				Vendor = discoveredNodeEntry.Vendor,
				VendorIcon = discoveredNodeEntry.VendorIcon,
				MachineType = discoveredNodeEntry.MachineType,
				SysDescription = discoveredNodeEntry.SysDescription,
				CredentialId = discoveredNodeEntry.CredentialId,
				SnmpVersion = discoveredNodeEntry.SnmpVersion,
				SysName = discoveredNodeEntry.SysName,
				SubType = discoveredNodeEntry.SubType,
				Location = discoveredNodeEntry.Location,
				Contact = discoveredNodeEntry.Contact,
				SysServices = discoveredNodeEntry.SysServices
			};
		}

		/// <summary>
		/// Delegates to the copying constructor, so the result has empty lists and no user-set
		/// values.
		/// </summary>
		public static explicit operator DiscoveredNodeEntry(DiscoveredNode discoveredNode)
		{
			return new DiscoveredNodeEntry(discoveredNode);
		}
		#endregion

		/// <summary>
		/// Falls back to NodeID in invariant culture when DisplayName is null or empty; for
		/// example, a node with no names and no IP prints as "42".
		/// </summary>
		public override string ToString()
		{
			return !string.IsNullOrEmpty(this.DisplayName)
				? this.DisplayName
				: this.NodeID.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Deserialization does not run the constructors, and no serializer fills _ipAddresses, so
		/// this callback restores an empty list in place of null.
		/// </summary>
		[OnDeserialized]
		private void OnDeserializedMethod(StreamingContext context)
		{
			if (_ipAddresses == null)
				_ipAddresses = new List<string>();
		}

		/// <summary>
		/// Orders Roles through NodeRolesPriorityManager.SortRoles, then moves PrimaryRole, when
		/// set, to index 0. Remove changes nothing if the primary role is absent, yet Insert still
		/// adds it: with sorted roles [A, B] and primary C, the result is [C, A, B].
		/// </summary>
		public List<NodeRole> SortRoles()
		{
			var roles = NodeRolesPriorityManager.SortRoles(Roles);

			if (PrimaryRole != null)
			{
				roles.Remove(PrimaryRole.Value);
				roles.Insert(0, PrimaryRole.Value);
			}

			return roles;
		}
	}
}

namespace ValteMex.NTM.Data.Models.Discovery
{
	#region DiscoveryHistory

	/// <summary>
	/// Discovery run record whose per-node results travel inside Description as XML text;
	/// NodeResults itself is neither a data member nor written by XmlSerializer.
	/// </summary>
	[Serializable]
	[DataContract(Name = "DiscoveryHistory", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	public class DiscoveryHistory
	{
		#region Serializable Properties

		[DataMember(Name = "Id")] 
		public int Id { get; set; }

		[DataMember(Name = "DiscoveryProfileId")]
		public Guid DiscoveryProfileId { get; set; }

		[DataMember(Name = "Name")] 
		public string Name { get; set; }

		[DataMember(Name = "DateCreated")] 
		public DateTime DateCreated { get; set; }

		[DataMember(Name = "DiscoveryStatus")] 
		public int DiscoveryStatus { get; set; }

		[DataMember(Name = "Description")] 
		public string Description { get; set; }

		#endregion
		#region NonSerializable Properties

		[XmlIgnore] 
		public List<NodeResult> NodeResults { get; set; }

		#endregion

		#region Constructors

		public DiscoveryHistory()
		{
			NodeResults = new List<NodeResult>();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Overwrites Description with the XML form of NodeResults; call it after filling
		/// NodeResults and before the record is stored or sent, or Description carries stale
		/// results.
		/// </summary>
		public void SerializeDescription()
		{
			Description = SerializationHelper.ToXmlString(NodeResults);
		}

		/// <summary>
		/// Rebuilds NodeResults from the XML in Description, replacing the current list; call it
		/// after loading, since deserialization does not fill NodeResults.
		/// </summary>
		public void DeSerializeDescription()
		{
			NodeResults = SerializationHelper.FromXmlString<List<NodeResult>>(Description);
		}
		#endregion
		#region Nested Types

		/// <summary>
		/// MergedStatus here is a plain int, unlike the nullable enum on DiscoveredNodeEntry.
		/// </summary>
		[Serializable]
        [DataContract(Name = "NodeResult", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
		public class NodeResult
		{
			[DataMember(Name = "IPAddress")]
			public string IPAddress { get; set; }

			[DataMember(Name = "DisplayName")]
			public string DisplayName { get; set; }

			[DataMember(Name = "MergedStatus")]
			public int MergedStatus { get; set; }

			/// <summary>
			/// IsRequired=false lets payloads without a PrimaryRole element deserialize, leaving it
			/// null.
			/// </summary>
			[DataMember(Name = "PrimaryRole", IsRequired = false)]
			public NodeRole? PrimaryRole { get; set; }
		}
		#endregion
	}	
	#endregion
}

namespace ValteMex.NTM.Data.Models.Discovery
{
    /// <summary>
    /// Pairs a numeric Id with a URI string; the DataMember names fix the serialized names, so a
    /// property can be renamed in code as long as Name stays the same.
    /// </summary>
    [DataContract(Name = "ServiceUri", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class ServiceUri
    {
        [DataMember(Name = "Id")]
        public long Id { get; set; }

        [DataMember(Name = "Uri")]
        public string Uri { get; set; }
    }
}
namespace ValteMex.NTM.Data.Models.Discovery
{
	#region StoredDiscoveredInterface

	/// <summary>
	/// Stored copy of a discovered interface that also satisfies INodeTopologyInterface by aliasing
	/// its ids.
	/// </summary>
	[Serializable]
	[DataContract(Name = "StoredDiscoveredInterface", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	public class StoredDiscoveredInterface : INodeTopologyInterface
	{
		#region Constructors

		public StoredDiscoveredInterface() {}

		/// <summary>
		/// Copies the interface's identity, type and status fields; ProfileId is not set, and both
		/// speeds are set to 0 rather than taken from the source.
		/// </summary>
		public StoredDiscoveredInterface(DiscoveredInterface i)
		{
			DiscoveredNodeId = i.DiscoveredNodeID;
			DiscoveredInterfaceId = i.DiscoveredInterfaceID;
			InterfaceIndex = i.InterfaceIndex;
			InterfaceName = i.InterfaceName;
			InterfaceType = i.InterfaceType;
			InterfaceSubType = i.InterfaceSubType;
			InterfaceTypeName = i.InterfaceTypeName;
			InterfaceTypeDescription = i.InterfaceTypeDescription;
			OperStatus = i.OperStatus;
			AdminStatus = i.AdminStatus;
			PhysicalAddress = i.PhysicalAddress;
			IfName = i.IfName;
			InterfaceAlias = i.InterfaceAlias;
			InterfaceSpeed = 0;
			InterfaceHighSpeed = 0;
		}

		#endregion

		#region Public Properties

		[DataMember(Name = "ProfileId")] 
		public int ProfileId { get; set; }

        [DataMember(Name = "DiscoveredNodeId")] 
		public int DiscoveredNodeId { get; set; }

		[DataMember(Name = "DiscoveredInterfaceId")] 
		public int DiscoveredInterfaceId { get; set; }

		[DataMember(Name = "InterfaceIndex")] 
		public int InterfaceIndex { get; set; }

		[DataMember(Name = "InterfaceName")] 
		public string InterfaceName { get; set; }

		[DataMember(Name = "InterfaceType")] 
		public int InterfaceType { get; set; }

		[DataMember(Name = "InterfaceSubType")] 
		public int InterfaceSubType { get; set; }
		
		[DataMember(Name = "InterfaceTypeName")] 
		public string InterfaceTypeName { get; set; }

		[DataMember(Name = "InterfaceTypeDescription")] 
		public string InterfaceTypeDescription { get; set; }

		[DataMember(Name = "OperStatus")] 
		public int OperStatus { get; set; }

		[DataMember(Name = "AdminStatus")] 
		public int AdminStatus { get; set; }

		[DataMember(Name = "PhysicalAddress")] 
		public string PhysicalAddress { get; set; }

		[DataMember(Name = "IfName")] 
		public string IfName { get; set; }

		[DataMember(Name = "InterfaceAlias")] 
		public string InterfaceAlias { get; set; }

		[DataMember(Name = "InterfaceSpeed")] 
		public decimal InterfaceSpeed { get; set; }

		[DataMember(Name = "InterfaceHighSpeed")] 
		public decimal InterfaceHighSpeed { get; set; }

		public MergedStatus? MergedStatus { get; set; }

		public DateTime? LastUpdateUtc { get; set; }

		#endregion

		/// <summary>
		/// Builds a DiscoveredInterface from the stored fields and marks it selected, with
		/// availability collection on and an empty poller list; ProfileId, both speeds,
		/// MergedStatus and LastUpdateUtc are not carried over.
		/// </summary>
		public static explicit operator DiscoveredInterface(StoredDiscoveredInterface dInterface)
		{
			DiscoveredInterface i = new DiscoveredInterface
			{
				DiscoveredNodeID = dInterface.DiscoveredNodeId,
				DiscoveredInterfaceID = dInterface.DiscoveredInterfaceId,
				InterfaceIndex = dInterface.InterfaceIndex,
				InterfaceName = dInterface.InterfaceName,
				InterfaceType = dInterface.InterfaceType,
				InterfaceSubType = dInterface.InterfaceSubType,
				InterfaceTypeName = dInterface.InterfaceTypeName,
				InterfaceTypeDescription = dInterface.InterfaceTypeDescription,
				OperStatus = dInterface.OperStatus,
				AdminStatus = dInterface.AdminStatus,
				PhysicalAddress = dInterface.PhysicalAddress,
				IfName = dInterface.IfName,
				InterfaceAlias = dInterface.InterfaceAlias,
				IsSelected = true,
				CollectAvailability = true,
				Pollers = new List<string>()
			};

			return i;
		}

		/// <summary>
		/// Delegates to the copying constructor, so the speeds come back as 0.
		/// </summary>
		public static explicit operator StoredDiscoveredInterface(DiscoveredInterface dInterface)
		{
			return new StoredDiscoveredInterface(dInterface);
		}

		#region Comparison methods
		
		/// <summary>
		/// Treats two interfaces as equal when node id, interface index, type and subtype match;
		/// DiscoveredInterfaceId, names and status are ignored. It is an overload, so it applies
		/// only when the argument's static type is StoredDiscoveredInterface; object.Equals and
		/// hash-based collections still use reference identity.
		/// </summary>
		public bool Equals(StoredDiscoveredInterface item)
		{
			if (item == null)
				return false;

			return DiscoveredNodeId.Equals(item.DiscoveredNodeId)
				&& InterfaceIndex.Equals(item.InterfaceIndex)
				&& InterfaceType.Equals(item.InterfaceType)
				&& InterfaceSubType.Equals(item.InterfaceSubType);
		}
		#endregion

		#region INodeTopologyInterface implementation

		/// <summary>
		/// InterfaceID and NodeID are aliases over DiscoveredInterfaceId and DiscoveredNodeId, so
		/// writing through the interface changes the stored ids too.
		/// </summary>
		public int InterfaceID
		{
			get { return DiscoveredInterfaceId; }
			set { DiscoveredInterfaceId = value; }
		}

		public int NodeID
		{
			get { return DiscoveredNodeId; }
			set { DiscoveredNodeId = value; }
		}

		#endregion
	}
	#endregion
}

namespace ValteMex.NTM.Data.Models.Discovery
{
	#region StoredDiscoveredPoller

	/// <summary>
	/// Holds a poller type name for one net object, identified by NetObjectId and NetObjectType,
	/// under a ProfileId; the constructor leaves everything at defaults.
	/// </summary>
	public class StoredDiscoveredPoller
	{
		public int Id { get; set; }

		public int ProfileId { get; set; }

		public int NetObjectId { get; set; }

		public string NetObjectType { get; set; }

		public string PollerType { get; set; }

		public StoredDiscoveredPoller()
		{
		}
	}
	#endregion
}
namespace ValteMex.NTM.Data.Models.Discovery
{
	#region StoredDiscoveredVolume

	/// <summary>
	/// Describes one volume of a discovered node by index, description and VolumeType under a
	/// ProfileId; the constructor leaves all fields at defaults.
	/// </summary>
	public class StoredDiscoveredVolume 
	{
		public int ProfileId { get; set; }
		public int DiscoveredNodeId { get; set; }
		public int VolumeIndex { get; set; }
		public string VolumeDescription { get; set; }
		public VolumeType VolumeType { get; set; }

		public StoredDiscoveredVolume()
		{
		}
	}
	#endregion
}
