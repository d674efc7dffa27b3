namespace ValteMex.Orion.Topology.Framework.Features
{
    /// <summary>
    /// Ids of the features the topology framework knows; a node holds one feature per id.
    /// </summary>
    public static class FeatureID
    {
        public const int NODE_ID = 1;
        public const int NODE_IP_LIST = 2;
        public const int NODE_SYSTEM_NAME = 3;
        public const int NODE_SYSTEM_DESCRIPTION = 4;
        public const int NODE_CONNECTION_PARAMETERS = 5;
        public const int NODE_CDP_DEVICE_ID = 6;
        public const int NODE_MAC_LIST = 7;
        public const int NODE_INTERFACE_ADDRESS_LIST = 8;
        public const int NODE_ROUTE_TABLE = 9;
        public const int NODE_CAM_TABLE = 10;
        public const int NODE_INTERFACE_INDEX_MAP = 11;
        public const int NODE_PORT_INTERFACE_MAP = 12;
        public const int NODE_SUBNET_MEMBERSHIP = 13;
        public const int NODE_SUBNET_GATEWAY = 14;
        public const int NODE_STP_BRIDGE_ID = 15;
    }
}
