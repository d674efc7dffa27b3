/*
 * Pairs a typed credential with a string-to-string connection profile; both are stored as given
 * and stay settable.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    public class OrionEntityCredential<TCredential> where TCredential : Credential
    {
        public OrionEntityCredential(TCredential credential, Dictionary<string, string> connectionProfile)
        {
            this.Credential = credential;
            this.ConnectionProfile = connectionProfile;
        }

        public TCredential Credential { get; set; }
        public Dictionary<string, string> ConnectionProfile { get; set; }
    }
}
