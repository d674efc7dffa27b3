/*
 * Holds a username and password, with Password marked Encrypted on its CredentialProperty. Match
 * is true only for another ActiveDirectoryCredential whose two strings are equal by case-sensitive
 * ordinal comparison. Any other type, or null, gives false.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "SaveToDiskCredential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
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
            var tmp = otherCredential as ActiveDirectoryCredential;
            if (tmp == null)
            {
                return false;
            }
            return (tmp.Username == Username && tmp.Password == Password);
        }
    }
}
