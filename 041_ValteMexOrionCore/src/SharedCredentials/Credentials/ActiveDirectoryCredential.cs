/*
 * Holds a username and a password, with only Password carrying the encrypted flag of
 * CredentialProperty. Match returns true only when both fields are equal under case-sensitive
 * string equality.
 */
using System;
using System.Runtime.Serialization;
//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable()]
    [DataContract(Name = "SaveToDiskCredential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class ActiveDirectoryCredential : Credential, ICredentialMatch
    {
        [CredentialProperty]
        [DataMember]
        public string Username { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string Password { get; set; }

        public bool Match(Credential otherCredential)
        {
            // The as cast gives null both for null input and for an unrelated credential type, so
            // either case returns false instead of throwing.
            var cred = otherCredential as ActiveDirectoryCredential;
            if (cred == null)
            {
                return false;
            }

            return cred.Username == Username && cred.Password == Password;
        }
    }
}
