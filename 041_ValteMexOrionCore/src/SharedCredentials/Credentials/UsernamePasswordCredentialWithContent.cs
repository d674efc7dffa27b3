/*
 * Extends the username and password credential with an encrypted Content string. Its Match
 * override also compares Content, and it accepts only another instance of this class or of a
 * subclass.
 */
using System;
using System.Runtime.Serialization;
//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "UsernamePasswordCredentialWithContent", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class UsernamePasswordCredentialWithContent : UsernamePasswordCredential
    {
        public UsernamePasswordCredentialWithContent()
        { }

        /// <summary>
        /// The base constructor assigns Username and Password first, and only then is Content set.
        /// </summary>
        public UsernamePasswordCredentialWithContent(string userName, string password, string content): base(userName, password)
        {
            Content = content;
        }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// Overrides the base Match; a call through a UsernamePasswordCredential reference also compares
        /// Content.
        /// </summary>
        public override bool Match(Credential otherCredential)
        {
            // A plain UsernamePasswordCredential passed here fails the cast and returns false,
            // even when its username and password are equal.
            var cred = otherCredential as UsernamePasswordCredentialWithContent;
            if (cred == null)
            {
                return false;
            }

            // Example: two instances with the same "u" and "p" but Content "a" and "b" return
            // false.
            return cred.Username == Username && cred.Password == Password && cred.Content == Content;
        }
    }
}
