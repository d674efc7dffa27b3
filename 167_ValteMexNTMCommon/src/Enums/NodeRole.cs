/*
 * Numbers the roles a node can take, from 0 to 34, and marks the enum and each member for data
 * contract serialization. The explicit numbers keep every value fixed when it is stored or sent.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ValteMex.NTM.Common.Enums
{
    [Serializable]
    [DataContract(Name = "NodeRole", Namespace = "http://schemas.example/NTM/DataContract/2012/03")]
    public enum NodeRole
    {
        [EnumMember]
        RouterWirelessAP = 0,
        [EnumMember]
        Router = 1,
        [EnumMember]
        L2L3Switch = 2,
        [EnumMember]
        Switch = 3,
        [EnumMember]
        WirelessController = 4,
        [EnumMember]
        WirelessAP = 5,
        [EnumMember]
        Firewall = 6,
        [EnumMember]
        VmWareDataCenter = 7,
        [EnumMember]
        VmWareHost = 8,
        [EnumMember]
        VmWareGuest = 9,
        [EnumMember]
        Server = 10,
        [EnumMember]
        VoIPPhone = 11,
        [EnumMember]
        Printer = 12,
        [EnumMember]
        EnergyWiseDevice = 13,
        [EnumMember]
        SNMPNode = 14,
        [EnumMember]
        WMINode = 15,
        [EnumMember]
        ICMPNode = 16,
        [EnumMember]
        Shadow = 17,
        [EnumMember]
        HyperVHost = 18,
        [EnumMember]
        HyperVGuest = 19,
        /// <summary>
        /// Browsable(false) hides this member from designers and property grids that honor the
        /// attribute, while EnumMember still lets it serialize.
        /// </summary>
        [Browsable(false)]
        [EnumMember]
        NetworkSegment = 20,
        [EnumMember]
        RouterDiscovered = 21,
        /// <summary>
        /// None is 22, not zero, so default(NodeRole) and any unset field read as RouterWirelessAP
        /// rather than None.
        /// </summary>
        [EnumMember]
        None = 22,
        [EnumMember]
        L2Switch = 23,
        [EnumMember]
        L3Switch = 24,
        [EnumMember]
        KvmHost = 25,
        [EnumMember]
        VSANHost = 26,
        [EnumMember]
        VSANNode = 27,
        [EnumMember]
        OT_PLC = 28,
        [EnumMember]
        PORT = 29,
        /// <summary>
        /// A node that answers the interface MIB but is not known to switch.
        /// </summary>
        [EnumMember]
        InterfaceMIB = 30,
        [EnumMember]
        ConnectedDevice = 31,
        [EnumMember]
        LoadBalancer = 32,
        [EnumMember]
        MPLSCloud = 33,
        [EnumMember]
        IndependentEndPoint = 34
    }
}
