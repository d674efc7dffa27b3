/*
 * Adds an Encrypted Content string to the username and password pair. The three-argument
 * constructor sets the pair through the base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    [Serializable]
    [DataContract(Name = "UsernamePasswordCredentialWithContent", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class UsernamePasswordCredentialWithContent : UsernamePasswordCredential
    {
        public UsernamePasswordCredentialWithContent()
        {
        }

        public UsernamePasswordCredentialWithContent(string userName, string password, string content)
            : base(userName, password)
        {
            Content = content;
        }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// Overrides the base Match, so a call through ICredentialMatch or a base-class reference
        /// also compares Content.
        /// </summary>
        public override bool Match(Credential otherCredential)
        {
            // A plain UsernamePasswordCredential fails this cast, so the result is false. The
            // reverse call, the base Match given this type, can still return true, because the
            // base compares only two fields.
            var tmp = otherCredential as UsernamePasswordCredentialWithContent;
            if (tmp == null)
            {
                return false;
            }

            return (tmp.Username == Username && tmp.Password == Password && tmp.Content == Content);
        }
    }
}
