using System.Collections.Generic;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    /// <summary>
    /// Database access for stored credentials, scoped by owner and optionally by credential type.
    /// </summary>
    internal interface IDatabaseProxy
    {
        /// <summary>
        /// Looks up one credential by id, restricted to the given owner and credential type.
        /// </summary>
        CredentialEntity GetCredential(string owner, System.Type credentialType, int credentialId);

        /// <summary>
        /// Gets credential entity.
        /// </summary>
        /// <param name="owner">Credential owner.</param>
        /// <param name="credentialId">Credential id.</param>
        CredentialEntity GetCredential(string owner, int credentialId);

        /// <summary>
        /// Lists every credential of the given type belonging to the owner.
        /// </summary>
        IEnumerable<CredentialEntity> GetCredentials(System.Type credentialType, string owner);
        /// <summary>
        /// Lists the owner's credentials of any type.
        /// </summary>
        IEnumerable<CredentialEntity> GetCredentials(string owner);

        /// <summary>
        /// Returns credentials by name.
        /// </summary>
        /// <param name="credentialType">Credential type.</param>
        /// <param name="owner">Credential owner.</param>
        /// <param name="name">Credential name.</param>
        /// <param name="includeDerivedTypes">When true, even credentials with a type deriving from <paramref name="credentialType"/> will be considered.</param>
        /// <returns>List of credential entities.</returns>
        IEnumerable<CredentialEntity> GetCredentials(System.Type credentialType, string owner, string name, bool includeDerivedTypes);

        /// <summary>
        /// Returns list or credential names.
        /// </summary>
        /// <param name="credentialType">Credential type.</param>
        /// <param name="owner">Credential owner.</param>
        IEnumerable<CredentialEntity> GetCredentialNames(System.Type credentialType, string owner);

        /// <summary>
        /// Returns collection of credentials.
        /// </summary>
        /// <param name="owner">Credential owner.</param>
        /// <param name="credentialType">Credential type.</param>
        /// <param name="credentialIds">Credential Id collection.</param>
        IEnumerable<CredentialEntity> GetCredentials(string owner, System.Type credentialType, IEnumerable<int> credentialIds);

        /// <summary>
        /// Returns collection of credentials.
        /// </summary>
        /// <param name="owner">Credential owner.</param>
        /// <param name="credentialIds">Credential Id collection.</param>
        IEnumerable<CredentialEntity> GetCredentials(string owner, IEnumerable<int> credentialIds);

        /// <summary>
        /// Returns credentials for all owners and types, with no owner filter.
        /// </summary>
        IEnumerable<CredentialEntity> GetAllCredentials();

        /// <summary>
        /// Stores a new credential, serialized with serializerCache and encrypted through
        /// cryptoHelper. TCredential needs a public parameterless constructor.
        /// </summary>
        void InsertCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new();
        /// <summary>
        /// Overwrites an existing credential's stored data, using the same serialization and
        /// encryption as InsertCredential.
        /// </summary>
        void UpdateCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new();
        /// <summary>
        /// Removes the owner's credential with the given id, with its properties.
        /// </summary>
        void DeleteCredential(string owner, int credentialId);
    }
}
