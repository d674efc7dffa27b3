/*
 * Holds a single bearer Token marked for encryption. Match returns true only for another
 * BearerTokenCredential, or a subclass of it, whose Token is equal, and false for null or any
 * other type.
 */
using System;
using System.Runtime.Serialization;
//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable()]
    [DataContract(Name = "BearerTokenCredential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class BearerTokenCredential : Credential
    {

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string Token { get; set; }

        public bool Match(Credential otherCredential)
        {
            var cred = otherCredential as BearerTokenCredential;
            if (cred == null)
            {
                return false;
            }

            return cred.Token == Token;
        }
    }
}
