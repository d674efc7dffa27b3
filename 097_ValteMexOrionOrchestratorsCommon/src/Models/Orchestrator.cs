using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Orchestrators.Common.Enums;

namespace ValteMex.Orion.Orchestrators.Common.Models
{
    /// <summary>
    /// Orchestrator node info
    /// </summary>
    [System.Serializable]
    [DataContract(Name = "Orchestrator", Namespace = "http://schemas.valtemex.com/2020/Orion/Orchestrators")]
    public class Orchestrator
    {
        /// <summary>
        /// ID of the Orchestrator
        /// </summary>
        [DataMember]
        public int NodeId { get; set; }

        /// <summary>
        /// Custom/System credential used to connect to the Orchestrator (username and password)
        /// </summary>
        [DataMember]
        public UsernamePasswordCredential Credential { get; set; }

        /// <summary>
        /// System credential used to connect to the Orchestrator (API key)
        /// </summary>
        [DataMember]
        public ApiKeyCredential ApiKey { get; set; }

        /// <summary>
        /// ID of the organization
        /// </summary>
        [DataMember]
        public string OrganizationId { get; set; }

        /// <summary>
        /// Whether metrics polling is enabled
        /// </summary>
        [DataMember]
        public bool EnableMetricsPolling { get; set; }

        /// <summary>
        /// Type of Orchestrator
        /// </summary>
        [DataMember]
        public OrchestratorType Type { get; set; }

        /// <summary>
        /// Endpoint of the Orchestrator as IP or Hostname
        /// </summary>
        [DataMember]
        public string Endpoint { get; set; }

        /// <summary>
        /// sysObjectID prefixes of devices that communicate through orchestrator
        /// </summary>
        [DataMember]
        public string[] DevicesSysObjectPrefixes { get; set; }
    }
}
