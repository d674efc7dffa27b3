using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.NTM.Data.Credentials;

namespace ValteMex.NTM.BusinessLayer.Models
{
    /// <summary>
    /// Encapsulates common settings used by 4 CredentialJob types (CredentialSetupJob, CredentialsTestJob, DiscoverSnmpVersion, DiscoverVendor).
    /// This is a subset of the DiscoveredJobStarter to reflect what these jobs are using.
    /// </summary>
    [DataContractAttribute(Name = "CredentialsJobConfiguration", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    [KnownType(typeof(SnmpCredentialsV2))]
    [KnownType(typeof(SnmpCredentialsV3))]
    [KnownType(typeof(UsernameCredentials))]
    public class CredentialsJobConfiguration
    {
        /// <summary>
        /// The ip or hostname of the device that will be discovered
        /// </summary>
        [DataMember(Name = "TargetDevice")]
        public string TargetDevice { get; set; }

        /// <summary>
        /// Credential to use
        /// </summary>
        [DataMember(Name = "Credential")]
        public Credential Credential { get; set; }

        /// <summary>
        /// Serialized with the job settings; nothing in this class reads or changes it.
        /// </summary>
        [DataMember(Name = "SelectedUris")]
        public IList<ServiceUri> SelectedUris { get; set; }

        /// <summary>
        /// This method takes the current Credential and packages it into a collection so the settings can be used for a job. 
        /// This method removes the Credential from the settings class, because the Credential should be passed into the job separately.
        /// </summary>
        /// <returns>An NTMJobCredential containing Credential.</returns>
        public NTMJobCredential ExtractCredentials()
        {
            NTMJobCredential jobCred = new NTMJobCredential();

            //we can assume that only one credential is allowed per job so pull it out and put it into the Job credential. Clear the settings credential.
            if (Credential != null)
            {
                jobCred.Credentials.Add(Credential);
            }
            // Clearing the credential here keeps it out of the serialized settings, since it
            // travels in the job credential instead.
            Credential = null;

            return jobCred;
        }

        /// <summary>
        /// This method unpacks a job into the Credential.
        /// </summary>
        /// <param name="cred">The credentials chosen for the job</param>
        public void ImportCredentials(NTMJobCredential cred)
        {
            //we can assume that only one credential is allowed per job so let's pull it out. 
            if (cred != null && cred.Credentials != null && cred.Credentials.Count > 0)
            {
                Credential = cred.Credentials[0];
            }
        }
    }
}
