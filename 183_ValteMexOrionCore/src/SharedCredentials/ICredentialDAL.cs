/*
 * Storage contract for shared credentials, addressed by owner string and numeric id. Most reads
 * come in two forms. One form requires a parameterless constructor. The other takes
 * ignoreDecryptErrors and includeDerivedTypes and drops that constraint, so it can also ask for
 * abstract or constructor-less credential types. Insert, update and delete each take the owner.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials
{
    internal interface ICredentialDAL
    {
        TCredential GetCredential<TCredential>(string owner, int id) where TCredential : Credential, new();
        TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;
        IEnumerable<TCredential> GetCredentials<TCredential>(bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name) where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;
        /// <summary>
        /// Returns an id-to-string map for one owner instead of full credential objects.
        /// </summary>
        IDictionary<int, string> GetCredentialNames<TCredential>(string owner) where TCredential : Credential, new();
        /// <summary>
        /// These last reads take no owner: all credentials of a type, a set of ids, or a single id.
        /// </summary>
        IEnumerable<TCredential> GetCredentials<TCredential>() where TCredential : Credential, new();
        IEnumerable<TCredential> GetCredentials<TCredential>(IEnumerable<int> credentialIDs) where TCredential : Credential, new();
        TCredential GetCredential<TCredential>(int id) where TCredential : Credential, new();

        void InsertCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new();
        void UpdateCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new();

        void DeleteCredential(string owner, int credentialId);
    }
}
