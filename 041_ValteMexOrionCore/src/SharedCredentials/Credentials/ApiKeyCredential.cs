/*
 * Holds an API key marked for encryption and a display name for it. The name property falls back
 * to the base credential Name when no name of its own is set, and Match compares only the key.
 */
using System;
using System.Runtime.Serialization;
//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "ApiKeyCredential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class ApiKeyCredential : Credential, ICredentialMatch
    {

        /// <summary>
        /// Backing field for ApiKeyName, set only by the two-argument constructor or the setter.
        /// </summary>
        private string apiKeyName;
        public ApiKeyCredential() {}

        public ApiKeyCredential(string apiKey)
        {
            ApiKey = apiKey;
        }

        public ApiKeyCredential(string apiKey, string apiKeyName) : this(apiKey)
        {
            this.apiKeyName = apiKeyName;
        }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string ApiKey { get; set; }

        [CredentialProperty]
        [DataMember]
        public string ApiKeyName {
            get
            {
                // Example: with apiKeyName null or "" and Name "Prod", the getter returns "Prod";
                // with apiKeyName "Main" it returns "Main".
                if (!string.IsNullOrEmpty(apiKeyName))
                {
                    return apiKeyName;
                }
                return Name;
            }
            set => apiKeyName = value;
        }

        public bool Match(Credential otherCredential)
        {
            var cred = otherCredential as ApiKeyCredential;
            if (cred == null)
            {
                return false;
            }

            // Two credentials with the same ApiKey but different ApiKeyName values still match.
            return cred.ApiKey == ApiKey;
        }
    }
}
