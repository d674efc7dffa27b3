/*
 * Type names for NetFlow views. The spelling is not uniform: the node and interface detail names
 * have no spaces while the others do, and CBQoS has no NetFlow prefix, so each value must be
 * matched exactly as written. Because they are constants, the strings are compiled into callers,
 * and changing one means rebuilding the code that compares against it.
 */
namespace ValteMex.Netflow.Common
{
    public static class ViewTypeNames
    {
        public const string NetFlowSummary = "NetFlow Summary";
        public const string NetFlowNodeDetails = "NetFlowNodeDetails";
        public const string NetFlowInterfaceDetails = "NetFlowInterfaceDetails";
        public const string NetFlowApplication = "NetFlow Application";
        public const string NetFlowAdvancedApplication = "NetFlow Advanced Application";
        public const string NetFlowConversation = "NetFlow Conversation";
        public const string NetFlowCountry = "NetFlow Country";
        public const string NetFlowDomain = "NetFlow Domain";
        public const string NetFlowEndpoint = "NetFlow Endpoint";
        public const string NetFlowIpGroup = "NetFlow IP Address Group";
        public const string NetFlowProtocol = "NetFlow Protocol";
        public const string NetFlowTypeOfService = "NetFlow Type of Service";
        public const string CBQoS = "CBQoS";
        public const string NetFlowAutonomousSystems = "NetFlow Autonomous Systems";
        public const string NetFlowAutonomousSystemConversations = "NetFlow Autonomous System Conversations";
    }
}
