/*
 * Credential operations behind a single interface, with the same members as ICredentialsHandler
 * except KnownTypes. The credential class is given as TCredential for reads, deletes and clears,
 * and as an instance for id lookup and update.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Data.Credentials
{
    public interface ICredentialsManager
    {
        void StoreCredentials(List<Credential> credentials);

        TCredential GetCredential<TCredential>(int credentialId) where TCredential : Credential;
        List<TCredential> GetCredentialsList<TCredential>() where TCredential : Credential;
        void DeleteCredential<TCredential>(int id) where TCredential : Credential;
        void ClearCredentials<TCredential>() where TCredential : Credential;

        int GetCredentialId(Credential orphanedCredential);
        void UpdateById(Credential credential);
    }
}
