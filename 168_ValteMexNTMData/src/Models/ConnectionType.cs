namespace ValteMex.NTM.Data.Models
{
    using ValteMex.NTM.Common.Enums;

    /// <summary>
    /// The connection type numbers an edge of a map carries (EdgeData.ConnectionType, the
    /// TopologyData table). The topology calculation stores NtmTopologyConnectionType values, so
    /// the layer, custom and virtualization names read those; the trunk, routing and manual names
    /// are the drawing's names for the same layer 2, layer 3 and custom links. The discovery
    /// method numbers (CDP, LLDP, STP, IP address, wireless) follow them.
    /// </summary>
    public static class ConnectionType
    {
        public const int Unknown = 0;
        public const int Layer2 = (int)NtmTopologyConnectionType.Layer2;
        public const int Layer3 = (int)NtmTopologyConnectionType.Layer3;
        public const int Virtualization = (int)NtmTopologyConnectionType.Virtualization;
        public const int Custom = (int)NtmTopologyConnectionType.CustomConnection;
        public const int Etherchannel = (int)NtmTopologyConnectionType.Etherchannel;

        public const int FullDuplexTrunk = Layer2;
        public const int HalfDuplexTrunk = 7;
        public const int Routing = Layer3;
        public const int Manual = Custom;

        public const int ConnectionType_CDP = 8;
        public const int ConnectionType_LLDP = 9;
        public const int ConnectionType_STP = 10;
        public const int ConnectionType_IPAddress = 11;
        public const int ConnectionType_Wireless = 12;
    }
}
