using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Roles.VoIP
{
    /// <summary>
    /// There are globals for UdpPoller poller.
    /// </summary>
    [DataContract(Name = "UdpGlobalSettings", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class UdpGlobalSettings : GlobalSettingsBase
    {
        /// <summary>
        /// Defaults used when no serialized value overrides them.
        /// </summary>
        private const int UdpPacketsToSend = 3;
        private const int ListeningPort = 53945;
        /// <summary>
        /// Milliseconds; the poller uses it both as the send timeout and as the reply wait.
        /// </summary>
        private const int UdpClientTimeout = 3000;

        /// <summary>
        /// How long (in milliseconds) the socket waits until it abandons the connection.
        /// </summary>
        [DataMember(Name = "ClientTimeout")]
        public int ClientTimeout { get; set; }

        /// <summary>
        /// How many UDP packets send in a poller try.
        /// </summary>
        [DataMember(Name = "PacketsToSend")]
        public int PacketsToSend { get; set; }
        
        /// <summary>
        /// This is the port where client will be listen for SIP closing message.
        /// </summary>
        [DataMember(Name = "ListenerPort")]
        public int ListenerPort { get; set; }

        /// <summary>
        /// Defaults are set here only; with DataContract deserialization the constructor does not
        /// run, so absent members stay 0.
        /// </summary>
        public UdpGlobalSettings()
        {
            PacketsToSend = UdpPacketsToSend;
            ClientTimeout = UdpClientTimeout;
            ListenerPort = ListeningPort;
        }
    }
}
