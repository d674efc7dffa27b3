/*
 * Contract for a store of one credential kind. KnownTypes names the Credential subclasses a
 * handler accepts. Reads, deletes and clears take the credential class as T, while id lookup and
 * update take an instance.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Data.Credentials.Handlers
{
    public interface ICredentialsHandler
    {
        List<Type> KnownTypes { get; }

        void StoreCredentials(List<Credential> credentials);

        T GetCredential<T>(int credentialId) where T : Credential;
        List<T> GetCredentialsList<T>() where T : Credential;
        void DeleteCredential<T>(int id) where T : Credential;
        void ClearCredentials<T>() where T : Credential;

        int GetCredentialId(Credential orphanedCredential);
        void UpdateById(Credential credential);
    }
}
