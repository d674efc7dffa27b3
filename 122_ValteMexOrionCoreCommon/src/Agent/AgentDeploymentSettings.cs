/*
 * Serializable data-contract input for deploying an agent. It names the target by IP address, host
 * name and node and engine IDs, and carries the credentials, the list of required plugin IDs and
 * the install package ID. All members are plain settable properties.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Agent
{
    [DataContract(Name = "AgentDeploymentSettings", Namespace = "http://schemas.valtemex.com/2008/Core"), System.Serializable]
    public class AgentDeploymentSettings
    {
        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string Hostname { get; set; }

        [DataMember]
        public int NodeId { get; set; }

        [DataMember]
        public int EngineId { get; set; }

        [DataMember]
        public AgentDeploymentCredentials Credentials { get; set; }

        [DataMember]
        public List<string> RequiredPlugins { get; set; }

        /// <summary>
        /// Store id of package which should be used for Agent provisioning
        /// </summary>
        [DataMember]
        public string InstallPackageId { get; set; }
    }
}
