/*
 * Holds the seed router job's router and its SNMP credentials. ExtractCredentials moves the
 * credentials into an NTMJobCredential and sets the list to null, and ImportCredentials recreates
 * the list and adds back only SnmpCredentials items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.NTM.BusinessLayer.Models
{
    [DataContract(Name = "SeedRouterJobConfiguration", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    [KnownType(typeof(SnmpCredentialsV2))]
    [KnownType(typeof(SnmpCredentialsV3))]
    public class SeedRouterJobConfiguration
    {
        [DataMember(Name = "Router")]
        public string Router { get; set; }

        [DataMember(Name = "Credentials")]
        public List<SnmpCredentials> Credentials { get; set; }

        public SeedRouterJobConfiguration()
        {
            Router = string.Empty;
            Credentials = new List<SnmpCredentials>();
        }

        public NTMJobCredential ExtractCredentials()
        {
            var cred = new NTMJobCredential();
            foreach(var snmpCredentials in Credentials)
            {
                cred.Credentials.Add(snmpCredentials);
            }
            // Set to null rather than emptied; ImportCredentials recreates the list before adding
            // to it.
            Credentials = null;
            return cred;
        }

        public void ImportCredentials(NTMJobCredential cred)
        {
            if (Credentials == null)
            {
                Credentials = new List<SnmpCredentials>();
            }
            // A null set or a null inner list leaves the configuration with an empty list.
            if (cred == null || cred.Credentials == null)
            {
                return;
            }
            // OfType skips non-SNMP credentials and null entries. Existing entries are kept, so
            // repeated imports add duplicates.
            foreach (var snmpCredentials in cred.Credentials.OfType<SnmpCredentials>())
            {
                Credentials.Add(snmpCredentials);
            }
        }
    }
}
