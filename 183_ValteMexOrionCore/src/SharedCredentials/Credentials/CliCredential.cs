/*
 * Holds a command-line login: a username, plus a password and an enable password that are both
 * marked Encrypted. Match needs another CliCredential and case-sensitive equality of all three
 * strings, so a different enable password alone makes it false.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "CliCredential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class CliCredential : Credential, ICredentialMatch
    {
        public CliCredential()
        {
        }

        /// <summary>
        /// Arguments go in order to Username, Password and EnablePassword, and none is checked for
        /// null.
        /// </summary>
        public CliCredential(string userName, string password, string enablePassword)
        {
            this.Username = userName;
            this.Password = password;
            this.EnablePassword = enablePassword;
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
            var tmp = otherCredential as CliCredential;
            if (tmp == null)
            {
                return false;
            }

            return (tmp.Username == this.Username && tmp.Password == this.Password && tmp.EnablePassword == this.EnablePassword);
        }
    }
}
