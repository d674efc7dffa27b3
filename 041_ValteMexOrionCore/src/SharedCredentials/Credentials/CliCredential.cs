/*
 * Command-line login credential made of a username, a password and an enable password, with the
 * two passwords marked for encryption. Match compares all three fields with case-sensitive string
 * equality.
 */
using System;
using System.Runtime.Serialization;
//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "CliCredential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class CliCredential : Credential, ICredentialMatch
    {
        public CliCredential()
        {
        }

        /// <summary>
        /// Stores the three values as given; a null argument stays null and later matches only
        /// another null.
        /// </summary>
        public CliCredential(string userName, string password, string enablePassword)
        {
            Username = userName;
            Password = password;
            EnablePassword = enablePassword;
        }

        [CredentialProperty]
        [DataMember]
        public string Username { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string Password { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string EnablePassword { get; set; }

        public bool Match(Credential otherCredential)
        {
            var cred = otherCredential as CliCredential;
            if (cred == null)
            {
                return false;
            }

            // A null EnablePassword on one side and an empty one on the other do not match,
            // because == tells null and empty apart.
            return cred.Username == Username && cred.Password == Password && cred.EnablePassword == EnablePassword;
        }
    }
}
