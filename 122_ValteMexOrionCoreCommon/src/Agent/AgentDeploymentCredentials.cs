/*
 * Serializable data-contract holder for agent deployment credentials: a main and an additional
 * username/password pair, the PasswordIsPrivateKey flag and PrivateKeyPassword. Every member is
 * serialized, and none is checked or validated here.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Agent
{
    [DataContract(Name = "AgentDeploymentCredentials", Namespace = "http://schemas.valtemex.com/2008/Core"), System.Serializable]
    public class AgentDeploymentCredentials
    {
        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string AdditionalUsername { get; set; }

        [DataMember]
        public string AdditionalPassword { get; set; }

        [DataMember]
        public bool PasswordIsPrivateKey { get; set; }

        [DataMember]
        public string PrivateKeyPassword { get; set; }
    }
}
