using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.JobEngine.Security;
using ValteMex.JobEngine.Serialization;
using ValteMex.NTM.Data.Credentials;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.JobSchedulingService.Contract
{
    /// <summary>
    /// The job credential of the topology mapper's jobs: the discovery credentials a job uses and the
    /// password of the map file that it writes, carried (RSA-protected) in the job engine's Credential.
    /// </summary>
    [DataContract(Name = "NTMJobCredential", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    [KnownType(typeof(SnmpCredentialsV2))]
    [KnownType(typeof(SnmpCredentialsV3))]
    [KnownType(typeof(UsernameCredentials))]
    public sealed class NTMJobCredential : CredentialBase
    {
        public static readonly string Type = "http://www.valtemex.com/NTM/2012/03/jobCredential#ntm";

        public NTMJobCredential()
        {
            Credentials = new List<Credential>();
        }

        public override string CredentialType => Type;

        [DataMember(Name = "Credentials", Order = 1)]
        public List<Credential> Credentials { get; set; }

        [DataMember(Name = "Password", Order = 2)]
        public string Password { get; set; }

        public override string ToXmlString()
        {
            return SerializationHelper<NTMJobCredential>.ToXmlString(this);
        }
    }
}
