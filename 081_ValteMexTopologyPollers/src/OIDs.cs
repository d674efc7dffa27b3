/*
 * Collects the SNMP object identifiers the topology pollers read, grouped by area: IP forwarding
 * and addresses, spanning tree, three route tables, neighbor cache entries, layer 2 VLAN and
 * forwarding tables, IP-to-physical address tables and LLDP. Constants beginning 1.3.6.1.2.1 sit
 * under the standard mib-2 subtree, and those beginning 1.3.6.1.4.1 sit under the private
 * enterprise subtree. Values ending with a dot allow an index suffix to be concatenated directly;
 * the rest are complete table, column or scalar identifiers.
 */
namespace ValteMex.Topology.Pollers
{
    /// <summary>
    /// Holds only constants; the nested static classes give call sites paths such as
    /// OIDs.Topology.Router.IpRouteDest.
    /// </summary>
    public static class OIDs
    {
        public static class Topology
        {
            /// <summary>
            /// The trailing .0 addresses the single instance of this scalar, so it can be fetched
            /// with a get rather than a walk.
            /// </summary>
            public const string ipForwarding = "1.3.6.1.2.1.4.1.0";
            public const string ipEntNetMask = "1.3.6.1.2.1.4.20.1.3";

            public static class Addresses
            {
                /// <summary>
                /// Unlike the const fields, static readonly values are read at run time, so
                /// changing one does not require rebuilding referencing code; a const value is
                /// copied into referencing code when that code is built.
                /// </summary>
                public static readonly string IpAdEntIfIndex = "1.3.6.1.2.1.4.20.1.2";
            }

            public static class Stp
            {
                /// <summary>
                /// Each Stp value ends with a dot, so a suffix such as 0 for a scalar or a port
                /// number for a port-table column can be appended by concatenation.
                /// </summary>
                public static readonly string Dot1DBaseBridgeAddress = "1.3.6.1.2.1.17.1.1.";
                public static readonly string Dot1DStpPriority = "1.3.6.1.2.1.17.2.2.";

                /// <summary>
                /// The port-table columns share a prefix up to the column number, so the values for
                /// one port line up by the port index appended to each.
                /// </summary>
                public static readonly string Dot1DStpPort = "1.3.6.1.2.1.17.2.15.1.1.";
                public static readonly string Dot1DStpPortState = "1.3.6.1.2.1.17.2.15.1.3.";
                public static readonly string Dot1DStpPortEnable = "1.3.6.1.2.1.17.2.15.1.4.";
                public static readonly string Dot1DStpPortDesignedRoot = "1.3.6.1.2.1.17.2.15.1.6.";
                public static readonly string Dot1DStpPortDesignedBridge = "1.3.6.1.2.1.17.2.15.1.8.";
                public static readonly string Dot1DStpPortDesignedPort = "1.3.6.1.2.1.17.2.15.1.9.";
            }

            /// <summary>
            /// Router, IpCidrRoute and IpForward each cover the same column kinds (next hop,
            /// destination, interface index, type and mask), each under a different table prefix.
            /// </summary>
            public static class Router
            {
                public static readonly string IpRouteNextHop = "1.3.6.1.2.1.4.21.1.7";
                public static readonly string IpRouteDest = "1.3.6.1.2.1.4.21.1.1";
                public static readonly string IpRouteIfIndex = "1.3.6.1.2.1.4.21.1.2";
                public static readonly string IpRouteType = "1.3.6.1.2.1.4.21.1.8";
                public static readonly string IpRouteMask = "1.3.6.1.2.1.4.21.1.11";
            }

            public static class IpCidrRoute
            {
                public static readonly string ipCidrRouteNextHop = "1.3.6.1.2.1.4.24.4.1.4";
                public static readonly string ipCidrRouteDest = "1.3.6.1.2.1.4.24.4.1.1";
                public static readonly string ipCidrRouteIfIndex = "1.3.6.1.2.1.4.24.4.1.5";
                public static readonly string ipCidrRouteType = "1.3.6.1.2.1.4.24.4.1.6";
                public static readonly string ipCidrRouteMask = "1.3.6.1.2.1.4.24.4.1.2";
            }

            public static class IpForward
            {
                public static readonly string IpForwardNextHop = "1.3.6.1.2.1.4.24.2.1.4";
                public static readonly string IpForwardDest = "1.3.6.1.2.1.4.24.2.1.1";
                public static readonly string IpForwardIfIndex = "1.3.6.1.2.1.4.24.2.1.5";
                public static readonly string IpForwardType = "1.3.6.1.2.1.4.24.2.1.6";
                public static readonly string IpRouteMask = "1.3.6.1.2.1.4.24.2.1.2";
            }

            public static class Cdp
            {
                /// <summary>
                /// The trailing dot lets a neighbor cache row index be appended directly.
                /// </summary>
                public const string cdpCacheAddressType = "1.3.6.1.4.1.9.9.23.1.2.1.1.3.";
                public const string cdpCacheAddress = "1.3.6.1.4.1.9.9.23.1.2.1.1.4.";
                public const string cdpCacheDeviceId = "1.3.6.1.4.1.9.9.23.1.2.1.1.6.";
                public const string cdpCacheDevicePort = "1.3.6.1.4.1.9.9.23.1.2.1.1.7.";
            }

            public static class Layer2
            {
                // base for getting vlan id
                public const string dot1qVlanFdbId = "1.3.6.1.2.1.17.7.1.4.2.1.3";

                // base for getting vlan names
                public const string dot1qVlanStaticName = "1.3.6.1.2.1.17.7.1.4.3.1.1";

                /// <summary>
                /// These current-VLAN columns hold port lists, which are octet strings with one bit
                /// per bridge port rather than single port numbers.
                /// </summary>
                public const string dot1qVlanCurrentEgressPorts = "1.3.6.1.2.1.17.7.1.4.2.1.4";
                public const string dot1qVlanCurrentUntaggedPorts = "1.3.6.1.2.1.17.7.1.4.2.1.5";

                public const string vtpVlanTable = "1.3.6.1.4.1.9.9.46.1.3.1";

                // base for getting vlan status
                public const string vtpVlanState = "1.3.6.1.4.1.9.9.46.1.3.1.1.2";

                // base for vlan names
                public const string vtpVlanName = "1.3.6.1.4.1.9.9.46.1.3.1.1.4";

                // SAID of group
                public const string vtpVlanDot10Said = "1.3.6.1.4.1.9.9.46.1.3.1.1.6";

                public const string vtpVlanIfIndex = "1.3.6.1.4.1.9.9.46.1.3.1.1.18";

                public const string vlanTrunkPortDynamicState = "1.3.6.1.4.1.9.9.46.1.6.1.1.13";
                public const string vlanTrunkPortDynamicStatus = "1.3.6.1.4.1.9.9.46.1.6.1.1.14";

                /// <summary>
                /// The dot1q forwarding table is the VLAN-aware counterpart of the dot1d table
                /// below, and both expose address, port and status columns.
                /// </summary>
                public const string dot1qTpFdbTable = "1.3.6.1.2.1.17.7.1.2.2";
                
                public const string dot1qTpFdbPort = "1.3.6.1.2.1.17.7.1.2.2.1.2";
                public const string dot1qTpFdbAddress = "1.3.6.1.2.1.17.7.1.2.2.1.1";
                public const string dot1qTpFdbStatus = "1.3.6.1.2.1.17.7.1.2.2.1.3";

                public const string dot1dTpFdbTable = "1.3.6.1.2.1.17.4.3";

                /// <summary>
                /// Port values in these forwarding tables are bridge port numbers;
                /// dot1dBasePortIfIndex maps each one to an interface index.
                /// </summary>
                public const string dot1dTpFdbPort = "1.3.6.1.2.1.17.4.3.1.2";
                public const string dot1dTpFdbAddress = "1.3.6.1.2.1.17.4.3.1.1";
                public const string dot1dTpFdbStatus = "1.3.6.1.2.1.17.4.3.1.3";

                public const string dot1dBasePortTable = "1.3.6.1.2.1.17.1.4";
                public const string dot1dBasePort = "1.3.6.1.2.1.17.1.4.1.1";
                public const string dot1dBasePortIfIndex = "1.3.6.1.2.1.17.1.4.1.2";

                /// <summary>
                /// The jnxEx values fall into three prefixes: VLAN name, port group and tag;
                /// per-interface operational status and ifIndex; and port access mode.
                /// </summary>
                public const string jnxExVlanName = "1.3.6.1.4.1.2636.3.40.1.5.1.5.1.2";
                public const string jnxExVlanPortGroupInstance = "1.3.6.1.4.1.2636.3.40.1.5.1.5.1.4";
                public const string jnxExVlanTag = "1.3.6.1.4.1.2636.3.40.1.5.1.5.1.5";

                public const string jnxExVlanInterfaceOperStatus = "1.3.6.1.4.1.2636.3.40.1.5.1.6.1.7";
                public const string jnxExVlanSnmpIfIndex = "1.3.6.1.4.1.2636.3.40.1.5.1.6.1.8";

                public const string jnxExVlanPortAccessMode = "1.3.6.1.4.1.2636.3.40.1.5.1.7.1.5";

                // for HUAWEI
                public const string hwdot1qVlanName = "1.3.6.1.4.1.43.45.1.2.23.1.2.1.1.1.2";

                public const string hwdot1qVlanPorts = "1.3.6.1.4.1.43.45.1.2.23.1.2.1.1.1.3";
                public const string hwVlanInterfaceIfIndex = "1.3.6.1.4.1.43.45.1.2.23.1.2.1.2.1.9";
                public const string hwVlanInterfaceAdminStatus = "1.3.6.1.4.1.43.45.1.2.23.1.2.1.2.1.5";

                public const string hwifVLANType = "1.3.6.1.4.1.43.45.1.2.23.1.1.1.1.5";

                /// <summary>
                /// The tagged and untagged hybrid VLAN lists are each split into Low and High
                /// columns, so a complete list for an interface takes both columns.
                /// </summary>
                public const string hwifHybridTaggedVlanListLow = "1.3.6.1.4.1.43.45.1.2.23.1.1.3.1.2";
                public const string hwifHybridTaggedVlanListHigh = "1.3.6.1.4.1.43.45.1.2.23.1.1.3.1.3";

                public const string hwifHybridUnTaggedVlanListLow = "1.3.6.1.4.1.43.45.1.2.23.1.1.3.1.4";
                public const string hwifHybridUnTaggedVlanListHigh = "1.3.6.1.4.1.43.45.1.2.23.1.1.3.1.5";
            }

            public static class Layer3
            {
                public const string ipNetToMediaTable = "1.3.6.1.2.1.4.22";
                public const string ipNetToMediaIfIndex = "1.3.6.1.2.1.4.22.1.1";
                public const string ipNetToMediaPhysAddress = "1.3.6.1.2.1.4.22.1.2";
                public const string ipNetToMediaNetAddress = "1.3.6.1.2.1.4.22.1.3";
                public const string ipNetToMediaType = "1.3.6.1.2.1.4.22.1.4";

                /// <summary>
                /// ipNetToPhysical is the address-family-neutral form of ipNetToMedia; only its
                /// physical address and type columns are listed.
                /// </summary>
                public const string ipNetToPhysicalTable = "1.3.6.1.2.1.4.35";
                public const string ipNetToPhysicalPhysAddress = "1.3.6.1.2.1.4.35.1.4";
                public const string ipNetToPhysicalType = "1.3.6.1.2.1.4.35.1.6";
            }

            public static class Lldp
            {
                // support 1.0.8802.1.1.2.1.4.2.1.3 IEEE 802.1AB-2009 standard

                public const string lldpRemManAddrIfSubtype = "1.0.8802.1.1.2.1.4.2.1.3.";
                /// <summary>
                /// Like the other LLDP values, this one ends with a dot so the remote table's row
                /// index can be appended.
                /// </summary>
                public const string lldpRemManAddrIfId = "1.0.8802.1.1.2.1.4.2.1.4.";
                public const string lldpRemPortId = "1.0.8802.1.1.2.1.4.1.1.7.";
                public const string lldpRemPortDesc = "1.0.8802.1.1.2.1.4.1.1.8.";
                public const string lldpRemSysName = "1.0.8802.1.1.2.1.4.1.1.9.";
                public const string lldpRemChassisId = "1.0.8802.1.1.2.1.4.1.1.5.";
            }
        }
    }
}
