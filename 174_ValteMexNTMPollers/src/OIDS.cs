/*
 * Groups SNMP object identifier strings into nested static classes by area: device roles such as
 * firewalls and printers, and topology tables for addresses, routing, spanning tree, CDP, link
 * aggregation, VLANs and trunks, and PAgP. The class holds only values and no logic, and every
 * member is a dotted numeric string. Two forms are mixed: the FireWall, Printer and Stp entries
 * end with a trailing dot, while every other entry stops at its last number. The eight groups from
 * FireWall through Stp use static readonly fields and the four from Cdp on use const, which
 * changes how an edit reaches callers.
 */
namespace ValteMex.NTM.Pollers
{
    #pragma warning disable 1591
    public static class OIDS
    {
        public static class Roles
        {
            /// <summary>
            /// Each value here ends in a dot, so a suffix appended to it must not start with one,
            /// or the result holds two consecutive dots.
            /// </summary>
            public static class FireWall
            {
                public static readonly string CiscoFwBasicEvents = "1.3.6.1.4.1.9.9.147.1.1.1.1.0.";
                public static readonly string JuniperFirewallsEntry = "1.3.6.1.4.1.3224.3.1.1.1.1.0.";
                public static readonly string SonicWallFireWallStats = "1.3.6.1.4.1.8741.1.3.1.1.0.";
            }

            public static class Printer
            {
                /// <summary>
                /// Also ends in a dot, like the firewall prefixes above.
                /// </summary>
                public static readonly string PrtGeneralConfigChanges = "1.3.6.1.2.1.43.5.1.1.1.1.";
            }
        }

        public static class Topology
        {
            public static class Addresses
            {
                /// <summary>
                /// Unlike the Roles prefixes, this value has no trailing dot, so building an
                /// identifier for one instance from it needs a separating dot added by the caller.
                /// </summary>
                public static readonly string IpAdEntIfIndex = "1.3.6.1.2.1.4.20.1.2";
            }

            /// <summary>
            /// Fields are listed alphabetically, not by their final number; for example
            /// InetCidrRouteDestType ends in .1 yet sits below InetCidrRouteDest, which ends in .2.
            /// </summary>
            public static class InetCidrRoute
            {
                public static readonly string InetCidrRouteDest = "1.3.6.1.2.1.4.24.7.1.2";
                public static readonly string InetCidrRouteDestType = "1.3.6.1.2.1.4.24.7.1.1";
                public static readonly string InetCidrRouteIfIndex = "1.3.6.1.2.1.4.24.7.1.7";
                public static readonly string InetCidrRouteNextHop = "1.3.6.1.2.1.4.24.7.1.6";
                public static readonly string InetCidrRouteNextHopType = "1.3.6.1.2.1.4.24.7.1.5";
                public static readonly string InetCidrRoutePfxLen = "1.3.6.1.2.1.4.24.7.1.3";
                public static readonly string InetCidrRouteType = "1.3.6.1.2.1.4.24.7.1.8";
            }

            /// <summary>
            /// All five share the prefix 1.3.6.1.2.1.4.24.4.1 and differ only in the last number,
            /// and name order again differs from number order, since Mask (.2) is listed after
            /// IfIndex (.5).
            /// </summary>
            public static class IpCidrRoute
            {
                public static readonly string IpCidrRouteDest = "1.3.6.1.2.1.4.24.4.1.1";
                public static readonly string IpCidrRouteIfIndex = "1.3.6.1.2.1.4.24.4.1.5";
                public static readonly string IpCidrRouteMask = "1.3.6.1.2.1.4.24.4.1.2";
                public static readonly string IpCidrRouteNextHop = "1.3.6.1.2.1.4.24.4.1.4";
                public static readonly string IpCidrRouteType = "1.3.6.1.2.1.4.24.4.1.6";
            }

            public static class IpForward
            {
                public static readonly string IpForwardDest = "1.3.6.1.2.1.4.24.2.1.1";
                public static readonly string IpForwardIfIndex = "1.3.6.1.2.1.4.24.2.1.5";
                public static readonly string IpForwardNextHop = "1.3.6.1.2.1.4.24.2.1.4";
                public static readonly string IpForwardType = "1.3.6.1.2.1.4.24.2.1.6";
                /// <summary>
                /// This IpRouteMask is a different string from Router.IpRouteMask (.24.2.1.2
                /// against .21.1.11), so every reference must name the enclosing class to get the
                /// intended one.
                /// </summary>
                public static readonly string IpRouteMask = "1.3.6.1.2.1.4.24.2.1.2";
            }

            public static class Router
            {
                /// <summary>
                /// All five Router values share the prefix 1.3.6.1.2.1.4.21.1 and carry no trailing
                /// dot.
                /// </summary>
                public static readonly string IpRouteDest = "1.3.6.1.2.1.4.21.1.1";
                public static readonly string IpRouteIfIndex = "1.3.6.1.2.1.4.21.1.2";
                public static readonly string IpRouteMask = "1.3.6.1.2.1.4.21.1.11";
                public static readonly string IpRouteNextHop = "1.3.6.1.2.1.4.21.1.7";
                public static readonly string IpRouteType = "1.3.6.1.2.1.4.21.1.8";
            }

            //STP
            public static class Stp
            {
                public static readonly string Dot1DBaseBridgeAddress = "1.3.6.1.2.1.17.1.1.";
                public static readonly string Dot1DStpPort = "1.3.6.1.2.1.17.2.15.1.1.";
                public static readonly string Dot1DStpPortDesignedBridge = "1.3.6.1.2.1.17.2.15.1.8.";
                public static readonly string Dot1DStpPortDesignedPort = "1.3.6.1.2.1.17.2.15.1.9.";
                public static readonly string Dot1DStpPortDesignedRoot = "1.3.6.1.2.1.17.2.15.1.6.";
                public static readonly string Dot1DStpPortEnable = "1.3.6.1.2.1.17.2.15.1.4.";
                public static readonly string Dot1DStpPortState = "1.3.6.1.2.1.17.2.15.1.3.";
                public static readonly string Dot1DStpPriority = "1.3.6.1.2.1.17.2.2.";
            }

            //CDP
            public static class Cdp
            {
                /// <summary>
                /// From here on the groups use const instead of static readonly: a const value is
                /// copied into each calling assembly when that caller compiles, so changing it here
                /// reaches a caller only after a rebuild, whereas the static readonly fields above
                /// are read at run time but cannot serve as switch labels or attribute arguments.
                /// </summary>
                public const string CdpCacheVersion = "1.3.6.1.4.1.9.9.23.1.2.1.1.5";
            }

            //LACP - Etherchannel
            public static class LacpEtherchannel
            {
                public const string Dot3adAggActorAdminKey = "1.2.840.10006.300.43.1.1.1.1.6";
                public const string Dot3adAggMacAddress = "1.2.840.10006.300.43.1.1.1.1.2";
                public const string Dot3adAggPartnerSystemID = "1.2.840.10006.300.43.1.1.1.1.8";
                public const string Dot3adAggPortActorSystemID = "1.2.840.10006.300.43.1.2.1.1.3";
                public const string Dot3adAggPortActorAdminKey = "1.2.840.10006.300.43.1.2.1.1.4";
                public const string Dot3adAggPortSelectedAggID = "1.2.840.10006.300.43.1.2.1.1.12";
                public const string Dot3adAggPortAggregateOrIndividual = "1.2.840.10006.300.43.1.2.1.1.24";
                public const string Dot3adAggPortActorOperState = "1.2.840.10006.300.43.1.2.1.1.21";
                public const string Dot3adAggPortPartnerOperState = "1.2.840.10006.300.43.1.2.1.1.23";
            }

            //Vlan
            public static class Layer2
            {
                /// <summary>
                /// One class holds two families, told apart by prefix: the AtiStk entries share
                /// 1.3.6.1.4.1.207.8.17 and the Hp entries share 1.3.6.1.4.1.11.2.14.11.5.1.
                /// </summary>
                public const string AtiStkSwPortVlanId = "1.3.6.1.4.1.207.8.17.3.2.1.1";
                public const string AtiStkSwPortVlanName = "1.3.6.1.4.1.207.8.17.3.2.1.2";
                /// <summary>
                /// This value uses the same trimmed dotted form as every other entry, so it matches
                /// on exact string comparison.
                /// </summary>
                public const string AtiStkSwStaticTrunkPortList = "1.3.6.1.4.1.207.8.17.8.1.1.6";
                public const string AtiStkSwStaticTrunkStatus = "1.3.6.1.4.1.207.8.17.8.1.1.7";
                public const string AtiStkSwVlanConfigEntryStatus = "1.3.6.1.4.1.207.8.17.3.1.1.19";
                public const string AtiStkSwVlanId = "1.3.6.1.4.1.207.8.17.3.1.1.1";
                public const string AtiStkSwVlanName = "1.3.6.1.4.1.207.8.17.3.1.1.2";
                public const string HpSwitchPortIndex = "1.3.6.1.4.1.11.2.14.11.5.1.7.1.3.1.1.1";
                public const string HpSwitchPortTrunkGroup = "1.3.6.1.4.1.11.2.14.11.5.1.7.1.3.1.1.8";
                public const string HpSwitchPortTrunkType = "1.3.6.1.4.1.11.2.14.11.5.1.7.1.3.1.1.13";
                public const string HpVlanDot1Qid = "1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.5";
                public const string HpVlanIdentName = "1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.2";
                public const string HpVlanIdentState = "1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.6";
                public const string HpVlanMemberIndex = "1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.5.1.2";
                public const string HpVlanMemberTagged2 = "1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.8.1.1";
            }

            //Pagp
            public static class PagpEtherchannel
            {
                /// <summary>
                /// Two tables share the 1.3.6.1.4.1.9.9.98.1 prefix: the first seven fields
                /// continue with .2.1.1, and the last two, PagpEthcOperationMode and
                /// PagpGroupIfIndex, continue with .1.1.1.
                /// </summary>
                public const string PagpOperationMode = "1.3.6.1.4.1.9.9.98.1.2.1.1.1";
                public const string PagpPortState = "1.3.6.1.4.1.9.9.98.1.2.1.1.2";
                public const string PagpPartnerDeviceId = "1.3.6.1.4.1.9.9.98.1.2.1.1.7";
                public const string PagpPartnerIfIndex = "1.3.6.1.4.1.9.9.98.1.2.1.1.10";
                public const string PagpPartnerGroupIfIndex = "1.3.6.1.4.1.9.9.98.1.2.1.1.12";
                public const string PagpPartnerDeviceName = "1.3.6.1.4.1.9.9.98.1.2.1.1.13";
                public const string PagpPartnerPortName = "1.3.6.1.4.1.9.9.98.1.2.1.1.14";
                public const string PagpEthcOperationMode = "1.3.6.1.4.1.9.9.98.1.1.1.1.1";
                public const string PagpGroupIfIndex = "1.3.6.1.4.1.9.9.98.1.1.1.1.8";
            }
        }
    }
    #pragma warning restore 1591
}
