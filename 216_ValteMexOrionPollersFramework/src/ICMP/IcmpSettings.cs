using System;
using System.Net;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Pollers.Framework.ICMP
{
    /// <summary>
    /// ICMP settings of a job: how long an echo waits for its reply (ms).
    /// </summary>
    [Serializable]
    [DataContract(Name = "IcmpGlobalSettings", Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class IcmpGlobalSettings : GlobalSettingsBase
    {
        public IcmpGlobalSettings()
        {
            Timeout = 5000;
        }

        [DataMember]
        public int Timeout { get; set; }

        /// <summary>
        /// The data an echo request carries.
        /// </summary>
        [DataMember]
        public byte[] IcmpPayload { get; set; }

        [DataMember]
        public int ResponseTimeRetryCount { get; set; }
    }

    /// <summary>
    /// The address a node answers ICMP on.
    /// </summary>
    [Serializable]
    [DataContract(Name = "IcmpSettings", Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class IcmpSettings : SettingsBase
    {
        [DataMember]
        public IPAddress TargetIP { get; set; }

        public override object Clone()
        {
            return new IcmpSettings { TargetIP = TargetIP };
        }
    }
}
