/*
 * Holds a single API key, marked Encrypted, which the second constructor sets directly. Match is
 * true only for another ApiKeyCredential with an equal key, so two credentials whose keys are both
 * null also match.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "ApiKeyCredential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class ApiKeyCredential : Credential, ICredentialMatch
    {
        public ApiKeyCredential() { }

        public ApiKeyCredential(string apiKey)
        {
            ApiKey = apiKey;
        }

        [CredentialProperty(Encrypted =true )]
        [DataMember]
        public string ApiKey { get; set; }

        public bool Match(Credential otherCredential)
        {
            var tmp = otherCredential as ApiKeyCredential;
            if (tmp == null)
            {
                return false;
            }

            return (tmp.ApiKey == ApiKey);
        }
    }
}
