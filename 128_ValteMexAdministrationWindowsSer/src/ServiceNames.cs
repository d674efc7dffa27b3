/*
 * Holds Windows service names as static readonly strings. OrionServiceDisabler reads
 * AgentServiceName to leave the agent out of the services it disables when not uninstalling.
 */
namespace ValteMex.Administration.WindowsServices
{
    /// <summary>
    /// Orion
    /// </summary>
    public static class ServiceNames
    {
        public static readonly string SWAServiceName = "ValteMexAdministration";
        public static readonly string NetTcpPortSharingServiceName = "NetTcpPortSharing";
        public static readonly string RabbitMQServiceName = "RabbitMQ";
        public static readonly string AgentServiceName = "ValteMexAgent64";

        public static readonly string JMXBridgeServiceName = "SWJMXBridgeSvc";
        public static readonly string TFTPServerServiceName = "ValteMex TFTP Server";
        public static readonly string VspServiceName = "VSP";
    }
}
