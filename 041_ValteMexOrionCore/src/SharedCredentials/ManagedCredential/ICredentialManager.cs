/*
 * Contract for reading the user credentials saved for a server name, and for saving a user
 * credential.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials.ManagedCredential
{
    internal interface ICredentialManager
    {
        IEnumerable<UserCredential> GetSavedUserCredentials(string serverName);
        void SaveUserCredential(UserCredential userCredential);
    }
}
