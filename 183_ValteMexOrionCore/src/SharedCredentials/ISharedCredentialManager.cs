/*
 * Public entry point for shared credentials that mirrors ICredentialDAL's reads and adds shorter
 * overloads. Reads work without an owner, by owner, by owner and name, or by id. Overloads that
 * take includeDerivedTypes drop the new() constraint, so base or abstract credential types can be
 * requested. Overloads that take only ignoreDecryptErrors keep the constraint.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials
{
    public interface ISharedCredentialManager
    {
        TCredential GetCredential<TCredential>(int id) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(IEnumerable<int> ids) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>() where TCredential : Credential, new();

        TCredential GetCredential<TCredential>(string owner, int id) where TCredential : Credential, new();
        /// <summary>
        /// Each flag is added one step at a time: owner and id, then ignoreDecryptErrors, then
        /// includeDerivedTypes.
        /// </summary>
        TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors) where TCredential : Credential, new();
        TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;
        IEnumerable<TCredential> GetCredentials<TCredential>(bool ignoreDecryptErrors) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;
        IDictionary<int, string> GetCredentialNames<TCredential>(string owner) where TCredential : Credential, new();

        /// <summary>
        /// This is named AddCredential, where ICredentialDAL uses InsertCredential.
        /// </summary>
        void AddCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new();
        void UpdateCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new();

        /// <summary>
        /// There are two ways to delete: pass the credential object, or pass only its numeric id.
        /// </summary>
        void DeleteCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new();
        void DeleteCredential(string owner, int credentialId);
    }
}
