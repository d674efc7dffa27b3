/*
 * Holds an SMTP server login of a username and an Encrypted password. Match is true only when the
 * other object is an SmtpServerCredential and both strings are equal, with case counted.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "SmtpServerCredential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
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
            var tmp = otherCredential as SmtpServerCredential;
            if (tmp == null)
            {
                return false;
            }

            return (tmp.Username == Username && tmp.Password == Password);
        }
    }
}
