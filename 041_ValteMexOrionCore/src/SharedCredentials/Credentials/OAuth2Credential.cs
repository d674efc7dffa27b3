/*
 * OAuth2 client credential holding a client id, secret, scope, token URL and tenant. ClientSecret
 * and Tenant carry the encrypted flag, while the other three are plain credential properties.
 * Match requires all five values to be equal.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "OAuth2Credential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class OAuth2Credential : Credential, ICredentialMatch
    {
        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string ClientSecret { get; set; }

        [CredentialProperty]
        [DataMember]
        public string ClientId { get; set; }

        [CredentialProperty]
        [DataMember]
        public string Scope { get; set; }

        [CredentialProperty]
        [DataMember]
        public string AccessTokenUrl { get; set; }

        [CredentialProperty(Encrypted =true)]
        [DataMember]
        public string Tenant { get; set; }

        public bool Match(Credential otherCredential)
        {
            var cred = otherCredential as OAuth2Credential;
            if (cred == null)
            {
                return false;
            }
            // The static string.Equals accepts nulls on either side without throwing, and two
            // nulls count as equal, so unset fields such as a missing Scope still match.
            return string.Equals(ClientId, cred.ClientId)
                   && string.Equals(ClientSecret, cred.ClientSecret)
                   && string.Equals(Scope, cred.Scope)
                   && string.Equals(AccessTokenUrl, cred.AccessTokenUrl)
                   && string.Equals(Tenant, cred.Tenant);
        }
    }
}
