/*
 * SSH key login credential holding a username, a private key and the key's passphrase, with both
 * secrets marked for encryption. Match returns true only when all three fields are equal.
 */
using System;
using System.Runtime.Serialization;
//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable()]
    [DataContract(Name = "SshPrivateKeyCredential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class SshPrivateKeyCredential : Credential, ICredentialMatch
    {
        [CredentialProperty]
        [DataMember]
        public string Username { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string PrivateKey { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string PrivateKeyPassword { get; set; }

        public bool Match(Credential otherCredential)
        {
            var cred = otherCredential as SshPrivateKeyCredential;
            if (cred == null)
            {
                return false;
            }

            // Keys equal except for a line ending or for trailing whitespace do not match, since
            // the comparison is exact string equality.
            return cred.Username == Username && cred.PrivateKey == PrivateKey && cred.PrivateKeyPassword == PrivateKeyPassword;
        }
    }
}
