/*
 * Basic username and password credential, with Password marked for encryption. Its virtual Match
 * is the base that the content variant overrides.
 */
using System;
using System.Runtime.Serialization;
//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "UsernamePasswordCredential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class UsernamePasswordCredential : Credential, ICredentialMatch
    {
        public UsernamePasswordCredential()
        { }

        /// <summary>
        /// Stores both values as given, with no checks for null or empty input.
        /// </summary>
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
        /// Virtual; the derived content class overrides it to compare Content too.
        /// </summary>
        public virtual bool Match(Credential otherCredential)
        {
            // The cast also accepts subclasses, so a base instance matched against a
            // UsernamePasswordCredentialWithContent ignores Content and can return true, while the
            // reverse call runs the override and returns false.
            var cred = otherCredential as UsernamePasswordCredential;
            if (cred == null)
            {
                return false;
            }

            return cred.Username == Username && cred.Password == Password;
        }
    }
}
