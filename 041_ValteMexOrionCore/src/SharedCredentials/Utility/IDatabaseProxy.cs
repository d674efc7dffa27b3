/*
 * Contract for credential storage keyed by an owner string and integer ids, returning
 * CredentialEntity values. Reads can narrow by credential Type, name or a set of ids, or fetch
 * everything. Writes take a typed Credential with its metadata, together with a serializer cache
 * and an ICryptoHelper supplied by the caller.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    internal interface IDatabaseProxy
    {
        CredentialEntity GetCredential(string owner, Type credentialType, int credentialId);
        CredentialEntity GetCredential(string owner, int credentialId);
        IEnumerable<CredentialEntity> GetCredentials(Type credentialType, string owner);
        IEnumerable<CredentialEntity> GetCredentials(string owner);
        IEnumerable<CredentialEntity> GetCredentials(Type credentialType, string owner, string name, bool includeDerivedTypes);
        IEnumerable<CredentialEntity> GetCredentialNames(Type credentialType, string owner);
        /// <summary>
        /// Parameter order differs between overloads: here owner comes before credentialType, while
        /// some other GetCredentials overloads take credentialType first.
        /// </summary>
        IEnumerable<CredentialEntity> GetCredentials(string owner, Type credentialType, IEnumerable<int> credentialIds);
        IEnumerable<CredentialEntity> GetCredentials(string owner, IEnumerable<int> credentialIds);
        IEnumerable<CredentialEntity> GetAllCredentials();
        /// <summary>
        /// TCredential must derive from Credential and have a public parameterless constructor.
        /// </summary>
        void InsertCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new();
        void UpdateCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new();
        /// <summary>
        /// Deletion is identified by owner and id alone, with no credential type.
        /// </summary>
        void DeleteCredential(string owner, int credentialId);
    }
}
