using System;
using System.Management;
using System.Net;
using System.Runtime.Serialization;
using ValteMex.Net.WMI;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Pollers.Framework.WMI
{
    /// <summary>
    /// WMI settings of a job: retries of a failed query and the wait between them (ms).
    /// </summary>
    [Serializable]
    [DataContract(Name = "WmiGlobalSettings", Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class WmiGlobalSettings : GlobalSettingsBase
    {
        public WmiGlobalSettings()
        {
            WmiRetries = 3;
            WmiRetryInterval = 1000;
        }

        [DataMember]
        public int WmiRetries { get; set; }

        [DataMember]
        public int WmiRetryInterval { get; set; }

        [DataMember]
        public bool WmiAutoCorrectRDNSInconsistency { get; set; }

        [DataMember]
        public ImpersonationLevel UserImpersonationLevel { get; set; }

        [DataMember]
        public WmiConnectionRationMode ConnectionRationMode { get; set; }

        [DataMember]
        public int MaxRationedConnections { get; set; }

        [DataMember]
        public bool KillProcessExcessiveError { get; set; }

        [DataMember]
        public int ExcessiveErrorThreshhold { get; set; }

        [DataMember]
        public int WmiDefaultRootNamespaceOverrideIndex { get; set; }
    }

    /// <summary>
    /// The address of a Windows node.
    /// </summary>
    [Serializable]
    [DataContract(Name = "WmiSettings", Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class WmiSettings : SettingsBase
    {
        [DataMember]
        public IPAddress TargetIP { get; set; }

        /// <summary>
        /// The authentication mode's number (Default 0, KerberosPreferred 1, KerberosStrict 2).
        /// </summary>
        [DataMember]
        public int WmiAuthenticationMode { get; set; }

        public override object Clone()
        {
            return new WmiSettings { TargetIP = TargetIP, WmiAuthenticationMode = WmiAuthenticationMode };
        }

        /// <summary>
        /// These settings for another address.
        /// </summary>
        public WmiSettings CloneWithDifferentIp(IPAddress targetIP)
        {
            var clone = (WmiSettings)Clone();
            clone.TargetIP = targetIP;
            return clone;
        }
    }

    /// <summary>
    /// Base of the WMI pollers: keeps the settings and account of the poll and queries the node.
    /// </summary>
    public abstract class WmiPollerBase : PollerBase
    {
        protected WmiPollerBase()
        {
            Manager = new WmiManager();
        }

        protected WmiGlobalSettings Globals { get; set; }
        protected WmiSettings Settings { get; set; }
        protected UsernamePasswordCredential Credentials { get; set; }
        protected WmiManager Manager { get; private set; }

        protected abstract PollerResultBase DoPoll(PollerSettingsBase pollerSettings);

        public override PollerResultBase DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            PollerSettingsBase pollerSettings, Credential credentials)
        {
            Globals = SettingsHelper.ValidateGlobalSettings<WmiGlobalSettings>(globalSettings);
            Settings = SettingsHelper.ValidateSettings<WmiSettings>(nodeSettings);
            Credentials = SettingsHelper.ValidateCredentials<UsernamePasswordCredential>(credentials);
            return DoPoll(pollerSettings);
        }

        protected WmiRequest CreateWmiRequest(SelectQuery query)
        {
            return new WmiRequest
            {
                TargetComputer = Settings.TargetIP.ToString(),
                ObjectQuery = query,
                Credential = new NetworkCredential(Credentials.Username, Credentials.Password),
                Retries = Globals.WmiRetries,
                RetryInterval = Globals.WmiRetryInterval
            };
        }
    }
}
