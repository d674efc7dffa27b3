/*
 * SMTP login credential with a username and a password, the password marked for encryption. Match
 * returns true only when both fields are equal.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "SmtpServerCredential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class SmtpServerCredential : Credential, ICredentialMatch
    {
        [CredentialProperty]
        [DataMember]
        public string Username { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string Password { get; set; }

        public bool Match(Credential otherCredential)
        {
            var cred = otherCredential as SmtpServerCredential;
            if (cred == null)
            {
                return false;
            }

            // Comparison is ordinal and case-sensitive, so "Admin" and "admin" are different
            // usernames.
            return cred.Username == Username && cred.Password == Password;
        }
    }
}
