/*
 * A serializable username/password credential that adds a VIM flag, exposed to data contracts
 * under the member name IsVimCredential.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.NTM.Data.Credentials
{
    [DataContract(Namespace = @"http://contracts.example/NTM/DataContract/2012/03", Name = "UsernameCredentials")]
    [Serializable]
    public class UsernameCredentials : UsernamePasswordCredential, ICredentialMatch
    {
        [DataMember(Name = "IsVimCredential")]
        public bool IsVimCredential { get; set; }

        public UsernameCredentials()
        {
            IsVimCredential = false;
        }

        /// <summary>
        /// Copies the base fields from any UsernamePasswordCredential. The VIM flag is taken only
        /// when the source is itself a UsernameCredentials; otherwise it keeps its default of
        /// false. A null argument fails when Username is read.
        /// </summary>
        public UsernameCredentials(UsernamePasswordCredential cred)
        {
            if (cred is UsernameCredentials)
            {
                IsVimCredential = (cred as UsernameCredentials).IsVimCredential;
            }
            Username = cred.Username;
            Password = cred.Password;
            ID = cred.ID;
            Name = cred.Name;
            Description = cred.Description;
        }

        /// <summary>
        /// Two credentials match when username, password and VIM flag are all equal, ignoring Name,
        /// ID and Description. Anything that is not a UsernameCredentials, including null, never
        /// matches.
        /// </summary>
        public bool Match(Credential otherCredential)
        {
            var otherUsernameCred = otherCredential as UsernameCredentials;

            if (otherUsernameCred == null)
            {
                return false;
            }

            return ((otherUsernameCred.Username == Username) && (otherUsernameCred.Password == Password) && (otherUsernameCred.IsVimCredential == IsVimCredential));
        }
    }
}
