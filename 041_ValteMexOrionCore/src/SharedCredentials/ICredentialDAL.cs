using System.Collections.Generic;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Core.SharedCredentials
{
    /// <summary>
    /// API for interacting with the Orion credential store, not operating over CIP but directly 
    /// against MSSQL using ADO.NET
    /// </summary>
    internal interface ICredentialDAL
    {
        /// <summary>
        /// Returns a credential object of the stated type, for the specified owner module & credential Id
        /// 
        /// The credential item fully decrypted
        /// throws an exception if the credential is not found or its type is different than the specified one
        /// </summary>
        /// <typeparam name="TCredential"></typeparam>
        /// <param name="owner"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        TCredential GetCredential<TCredential>(string owner, int id) where TCredential : Credential,new() ;

        /// <summary>
        /// Two boolean switches choose whether decrypt failures are skipped and whether subtype
        /// rows are returned.
        /// </summary>
        TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;

        /// <summary>
        /// With decrypt false, the encrypted properties are presumably left encrypted; the caller
        /// must treat them as unreadable.
        /// </summary>
        TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt) where TCredential : Credential;

        /// <summary>
        /// returns all credentials of a particular type
        /// </summary>
        /// <param name="ignoreDecryptErrors"></param>
        /// <param name="includeDerivedTypes"></param>
        /// <typeparam name="TCredential"></typeparam>
        /// <returns></returns>
        IEnumerable<TCredential> GetCredentials<TCredential>(bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;

        /// <summary>
        /// Returns all the stated type of credential for the specified owner/module,
        /// </summary>
        /// <typeparam name="TCredential"></typeparam>
        /// <param name="owner"></param>
        /// <returns></returns>
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner) where TCredential : Credential, new();


        /// <summary>
        /// Owner-scoped variant of the listing with the same decrypt and subtype switches.
        /// </summary>
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;

        /// <summary>
        /// Adds the decrypt switch to the owner-scoped listing.
        /// </summary>
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt) where TCredential : Credential;

        /// <summary>
        /// Return's all the stated type of credential for the specified owner/module and name
        /// </summary>
        /// <typeparam name="TCredential"></typeparam>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name) where TCredential : Credential, new();

        /// <summary>
        /// Filters by owner and name; name does not need to be unique, so several results are
        /// possible.
        /// </summary>
        IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential;

        /// <summary>
        /// Dictionary of all the names of a particular credential type by ID used between modules
        /// </summary>
        /// <typeparam name="TCredential"></typeparam>
        /// <param name="owner"></param>
        /// <returns></returns>
        IDictionary<int, string> GetCredentialNames<TCredential>(string owner) where TCredential : Credential, new();

        /// <summary>
        /// Returns all credentials that are stored in the database of this type
        /// </summary>
        /// <typeparam name="TCredential"></typeparam>
        /// <returns></returns>
        IEnumerable<TCredential> GetCredentials<TCredential>() where TCredential : Credential,new() ;

        /// <summary>
        /// Returns the credentials with the specified IDs.
        /// </summary>
        /// <param name="credentialIDs"></param>
        /// <returns></returns>
        IEnumerable<TCredential> GetCredentials<TCredential>(IEnumerable<int> credentialIDs) where TCredential : Credential, new();

        /// <summary>
        /// Returns the credential with the specified ID
        /// </summary>
        /// <param name="id"></param>
        /// <typeparam name="TCredential"></typeparam>
        /// <returns></returns>
        TCredential GetCredential<TCredential>(int id) where TCredential : Credential,new() ;


        /// <summary>
        /// Inserts a credential of a particular kind
        /// </summary>
        /// <typeparam name="TCredential"></typeparam>
        /// <param name="owner"></param>
        /// <param name="credential"></param>
        void InsertCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential,new() ;

        /// <summary>
        /// Updates a credential with information in the passed in credential
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="credential"></param>
        /// <typeparam name="TCredential"></typeparam>
        void UpdateCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential,new() ;

        /// <summary>
        /// Deletes a credential from the store
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="credentialId"></param>
        void DeleteCredential(string owner, int credentialId);


    }
}
