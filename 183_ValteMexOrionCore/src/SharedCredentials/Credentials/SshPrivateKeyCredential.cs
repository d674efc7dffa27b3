/*
 * Holds an SSH key login: a username, the private key text and its password, the last two marked
 * Encrypted. Match needs another SshPrivateKeyCredential with all three strings equal. For
 * example, the same key under a different key password does not match.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "SshPrivateKeyCredential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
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
            var tmp = otherCredential as SshPrivateKeyCredential;
            if (tmp == null)
            {
                return false;
            }
            return (tmp.Username == Username && tmp.PrivateKey == PrivateKey && tmp.PrivateKeyPassword == PrivateKeyPassword);
        }
    }
}
