/*
 * Pairs a typed credential with a dictionary of connection settings; the constructor stores both
 * references as given, and either can be replaced later through its setter.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials.Credentials
{
    public class OrionEntityCredential<TCredential> where TCredential : Credential
    {
        public OrionEntityCredential(TCredential credential, Dictionary<string, string> connectionProfile)
        {
            Credential = credential;
            ConnectionProfile = connectionProfile;
        }

        public TCredential Credential { get; set; }

        public Dictionary<string, string> ConnectionProfile { get; set; }
    }
}
