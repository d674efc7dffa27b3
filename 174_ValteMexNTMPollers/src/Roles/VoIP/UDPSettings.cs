using System.Net;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Roles.VoIP
{
    /// <summary>
    /// There are node specific settings for an UdpPoller poller.
    /// </summary>
    [DataContract(Name = "UdpSettings", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class UdpSettings : SettingsBase
    {        
        /// <summary>
        /// UdpPoller target.
        /// </summary>
        [DataMember(Name = "Target")]
        public IPAddress Target { get; set; }
        
        /// <summary>
        /// UdpPoller target port.
        /// </summary>
        [DataMember(Name = "TargetPort")]
        public int TargetPort { get; set; }

        /// <summary>
        /// This is how the platform copies settings. Instance _must_ be fully capable to discover device with copied settings as would original instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Shallow copy; the same IPAddress instance is shared with the clone.
            return new UdpSettings {Target = Target, TargetPort = TargetPort};
        }
    }
}
