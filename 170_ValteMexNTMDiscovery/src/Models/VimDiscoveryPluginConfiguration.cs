/*
 * Settings for probing VIM services during discovery: a probe timeout, the service URIs to try and
 * the credentials to try them with.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Discovery.Models
{
    [DataContract(Name = "VimDiscoveryPluginConfiguration", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class VimDiscoveryPluginConfiguration
    {
        public VimDiscoveryPluginConfiguration()
        {
            // Defaults are a timeout of 30000, a single URI template holding a {0} placeholder,
            // and an empty credential list.
            ProbeTimeout = 30000;
            SelectedUris = new List<ServiceUri>()
            {
                new ServiceUri()
                {
                    Uri = "https://{0}/sdk"
                }
            };
            SelectedCredentials = new List<Credential>();
        }
        [DataMember(Name = "ProbeTimeout")]
        public int ProbeTimeout { get; set; }

        [DataMember(Name = "SelectedUris")]
        public IList<ServiceUri> SelectedUris { get; set; }

        [DataMember(IsRequired = false, Name = "SelectedCredentials")]
        public List<Credential> SelectedCredentials { get; set; }
    }
}
