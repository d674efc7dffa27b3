/*
 * Holds a generic username and an Encrypted password. Match accepts any
 * UsernamePasswordCredential, including a derived one, and compares only Username and Password, so
 * it ignores Content when the argument is a UsernamePasswordCredentialWithContent.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "UsernamePasswordCredential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class UsernamePasswordCredential : Credential, ICredentialMatch
    {
        public UsernamePasswordCredential()
        {
        }

        public UsernamePasswordCredential(string userName, string password)
        {
            Username = userName;
            Password = password;
        }

        [CredentialProperty]
        [DataMember]
        public string Username { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Virtual, so a subclass with extra fields compares them too.
        /// </summary>
        public virtual bool Match(Credential otherCredential)
        {
            var tmp = otherCredential as UsernamePasswordCredential;
            if (tmp == null)
            {
                return false;
            }

            // String == compares ordinally, so "Admin" and "admin" differ, while null equals null.
            return (tmp.Username == Username && tmp.Password == Password);
        }
    }
}
