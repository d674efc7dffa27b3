using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;
using ValteMex.Orion.Core.SharedCredentials.Utility;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials
{
	/// <summary>
	/// Data access for shared credentials. Each read turns database entities into typed
	/// credentials, and each write sends a notification.
	/// </summary>
	internal class CredentialDAL : ICredentialDAL
	{
		private static readonly Log _log = new Log();
		/// <summary>
		/// The caches are static, so all instances share them for the life of the process.
		/// </summary>
		private static readonly CredentialMetaDataCache _credentialMetaDataCache = new CredentialMetaDataCache();
		private static readonly XmlStrippedSerializerCache _serializerCache = new XmlStrippedSerializerCache();

		private readonly IDatabaseProxy _databaseProxy;
		private readonly ICryptoHelper _cryptoHelper;
	    
	    /// <summary>
		/// Initializes a new instance of the <see cref="CredentialDAL" /> class.
		/// </summary>
		/// <param name="databaseProxy">The database proxy.</param>
		internal CredentialDAL(IDatabaseProxy databaseProxy, ICryptoHelper cryptoHelper)
		{
			_databaseProxy = databaseProxy ?? throw new ArgumentNullException(nameof(databaseProxy));
			_cryptoHelper = cryptoHelper ?? throw new ArgumentNullException(nameof(cryptoHelper));
		}

		/// <summary>
		/// Gets the credential for the specified parameters
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="owner">Credential owner</param>
		/// <param name="id">Credential identifier</param>
		/// <returns>Instance of the specified credential <typeparamref name="TCredential"/> with initialized properties depend on credential type</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when owner is null or empty</exception>
		/// <exception cref="CredentialNotFoundException">Thrown when credential with specified credential owner and identifier doesn't exist in database</exception>
		public TCredential GetCredential<TCredential>(string owner, int id) where TCredential : Credential, new()
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

			// Both flags are false, so decryption errors throw and only the exact type is
			// returned.
			return GetCredentialInner<TCredential>(owner, id, false, false);
		}

		/// <summary>
		/// Gets the credentials for the specified parameters
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <returns>List of instances of the specified credential <typeparamref name="TCredential"/> with initialized properties depend on credential type</returns>
		public IEnumerable<TCredential> GetCredentials<TCredential>() where TCredential : Credential, new()
		{
			return GetCredentialsByIds<TCredential>(null);
		}

		/// <summary>
		/// Returns credentials with the specified ids.
		/// </summary>
		/// <typeparam name="TCredential">The type of the credential.</typeparam>
		/// <param name="credentialIDs">Ids of requested credentials.</param>
		/// <returns>List of initialized credentials</returns>
		public IEnumerable<TCredential> GetCredentials<TCredential>(IEnumerable<int> credentialIDs) where TCredential : Credential, new()
		{
			return GetCredentialsByIds<TCredential>(credentialIDs);
		}

		/// <summary>
		/// Gets the credential with the specified identifier without owner
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="id">The identifier of the credential</param>
		/// <returns>Instance of the specified credential <typeparamref name="TCredential"/> with initialized properties depend on credential type</returns>
		public TCredential GetCredential<TCredential>(int id) where TCredential : Credential, new()
		{
			// A null owner makes the lookup independent of owner.
			return GetCredentialInner<TCredential>(null, id, false, false);
		}

		/// <summary>
		/// Obtains specified credential
		/// </summary>
		/// <typeparam name="TCredential">Type of the credential to obtain</typeparam>
		/// <param name="owner">Credential owner name</param>
		/// <param name="id">Credential identifier</param>
		/// <param name="ignoreDecryptErrors">Flag if errors in decrypt method should be aggregated or thrown immediately</param>
		/// <param name="includeDerivedTypes">Flag if derived types should be included in result</param>
		/// <returns></returns>
		public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes)
			where TCredential : Credential
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

			return GetCredentialInner<TCredential>(owner, id, ignoreDecryptErrors, includeDerivedTypes);
		}

		/// <summary>
		/// With decrypt false the encrypted properties are left unset.
		/// </summary>
		public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt)
			where TCredential : Credential
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

			return GetCredentialInner<TCredential>(owner, id, ignoreDecryptErrors, includeDerivedTypes, decrypt);
		}

		private TCredential GetCredentialInner<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt = true)
			where TCredential : Credential
		{
			// When derived types are allowed, the lookup ignores the requested type and the type
			// is checked later during conversion.
			var credential = includeDerivedTypes
				? _databaseProxy.GetCredential(owner, id)
				: _databaseProxy.GetCredential(owner, typeof (TCredential), id);

			if (credential == null)
			{
				var errorMess = string.Format("Unable to find credential with ID = {0}, owner = {1} and credentialType = {2}", id,
					owner, typeof (TCredential).FullName);
				_log.Error(errorMess);
				throw new CredentialNotFoundException(errorMess);
			}

			var converter = new ReflectionHelper(_credentialMetaDataCache, _cryptoHelper);
			var result = converter.ConstructCredentials<TCredential>
				(owner, new[] {credential}, _serializerCache, ignoreDecryptErrors, includeDerivedTypes, decrypt)
				.FirstOrDefault();

			// A row that exists but cannot be built, or cannot be cast to the requested type, is
			// reported as not found.
			if (result == null)
			{
				var errorMess = string.Format(
					"The credential with ID = {0}, owner = {1} and credentialType = {2} is corrupted" +
					(includeDerivedTypes ? " or could not be cast to the requested type of {3}" : string.Empty), id, owner,
					credential.CredentialType, typeof (TCredential).FullName);
				_log.Error(errorMess);
				throw new CredentialNotFoundException(errorMess);
			}

			return result;
		}

		private IEnumerable<TCredential> GetCredentialsByIds<TCredential>(IEnumerable<int> credentialIds) where TCredential : Credential, new()
		{
            // Materialized once so the same list goes to the query and to the error message.
            var credentialIdList = credentialIds?.ToList();
			var entities = _databaseProxy.GetCredentials(null, typeof(TCredential), credentialIdList);
			
			if (entities == null)
			{
				// A null ID list means "all", so finding nothing is not an error. A specific list
				// that finds nothing throws.
				if (credentialIds == null)
					return Enumerable.Empty<TCredential>();
				var strIds = FilterBuilder.GetStringFilter(credentialIdList);
				var errorMess = "Unable to find credential with IDs = " + strIds + " and credentialType = " + typeof (TCredential).FullName;
				_log.Error(errorMess);
				throw new CredentialNotFoundException(errorMess);
			}

			var converter = new ReflectionHelper(_credentialMetaDataCache, _cryptoHelper);
			// No owner is applied, so credentials of every owner with the type are returned.
			return converter.ConstructCredentials<TCredential>(null, entities, _serializerCache, false, false);
		}

		/// <summary>
		/// Gets all the credentials
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="ignoreDecryptErrors">Flag if errors in decrypt method should be aggregated or thrown immediately</param>
		/// <param name="includeDerivedTypes">Flag if derived types should be included in result</param>
		/// <returns>List of instances of the specified credential <typeparamref name="TCredential"/> with initialized properties depend on credential type</returns>
		public IEnumerable<TCredential> GetCredentials<TCredential>(bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
		{
			// A null owner returns credentials of all owners.
			return GetCredentialsByOwner<TCredential>(null, ignoreDecryptErrors, includeDerivedTypes);
		}

		/// <summary>
		/// Gets all the credentials for a given owner
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="owner">Credential owner</param>
		/// <returns>List of instances of the specified credential <typeparamref name="TCredential"/> with initialized properties depend on credential type</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when owner is null or empty</exception>
		public IEnumerable<TCredential> GetCredentials<TCredential>(string owner) where TCredential : Credential, new()
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

			return GetCredentialsByOwner<TCredential>(owner, false, false);
		}

		/// <summary>
		/// Gets all the credentials for a given owner
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="owner">Credential owner</param>
		/// <param name="ignoreDecryptErrors">Flag if errors in decrypt method should be aggregated or thrown immediately</param>
		/// <returns>List of instances of the specified credential <typeparamref name="TCredential"/> with initialized properties depend on credential type</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when owner is null or empty</exception>
		/// <param name="includeDerivedTypes">Flag if derived types should be included in result</param>
		public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

			return GetCredentialsByOwner<TCredential>(owner, ignoreDecryptErrors, includeDerivedTypes);
		}

		/// <summary>
		/// With decrypt false the encrypted properties are left unset.
		/// </summary>
		public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt) where TCredential : Credential
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

			return GetCredentialsByOwner<TCredential>(owner, ignoreDecryptErrors, includeDerivedTypes, decrypt);
		}

		private IEnumerable<TCredential> GetCredentialsByOwner<TCredential>(string owner, bool ignoreDecryptErrors,
			bool includeDerivedTypes, bool decrypt = true) where TCredential : Credential
		{
			var entities = includeDerivedTypes ? _databaseProxy.GetCredentials(owner) : _databaseProxy.GetCredentials(typeof (TCredential), owner);
			var converter = new ReflectionHelper(_credentialMetaDataCache, _cryptoHelper);
			return converter.ConstructCredentials<TCredential>(owner, entities, _serializerCache, ignoreDecryptErrors, includeDerivedTypes, decrypt);
		}

		/// <summary>
		/// Gets all the credentials matching given name
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="name">The name of the credential</param>
		/// <param name="owner">Credential owner</param>
		/// <returns>List of instances of the specified credential <typeparamref name="TCredential"/> with initialized properties depend on credential type</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when owner is null or empty</exception>
		public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name) where TCredential : Credential, new()
		{
			return GetCredentials<TCredential>(owner, name, false, false);
		}

		/// <summary>
		/// Gets all the credentials matching given name
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="name">The name of the credential</param>
		/// <param name="owner">Credential owner</param>
		/// <param name="ignoreDecryptErrors">Flag if errors in decrypt method should be aggregated or thrown immediately</param>
		/// <returns>List of instances of the specified credential <typeparamref name="TCredential"/> with initialized properties depend on credential type</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when owner is null or empty</exception>
		/// <param name="includeDerivedTypes">Flag if derived types should be included in result</param>
		public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

			var entities = _databaseProxy.GetCredentials(typeof(TCredential), owner, name, includeDerivedTypes);
			var converter = new ReflectionHelper(_credentialMetaDataCache, _cryptoHelper);
			return converter.ConstructCredentials<TCredential>(owner, entities, _serializerCache, ignoreDecryptErrors, includeDerivedTypes);
		}


		/// <summary>
		/// Gets the names of all of the credentials for a given credential owner.
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="owner">Credential owner</param>
		/// <returns>Dictionary containing the ids and names of all of the credentials for a given owner</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when owner is null or empty</exception>
		public IDictionary<int, string> GetCredentialNames<TCredential>(string owner) where TCredential : Credential, new()
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

		    // Keyed by ID, so IDs are expected to be unique.
		    return _databaseProxy.GetCredentialNames(typeof(TCredential), owner).ToDictionary(c => c.ID, c => c.Name);
		}

		/// <summary>
		/// Creates a new credential.
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="owner">Credential owner</param>
		/// <param name="credential">Credential object with properties specified by the user</param>
		/// <exception cref="System.ArgumentNullException">Thrown when owner or credential is null</exception>
		public void InsertCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new()
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));
			if (credential == null)
				throw new ArgumentNullException(nameof(credential));

			var credentialMetaData = _credentialMetaDataCache.GetCredentialMetaData<TCredential>();
			// The proxy is expected to set credential.ID on success. With no ID, no notification
			// is sent.
			_databaseProxy.InsertCredential(owner, credential, credentialMetaData, _serializerCache, _cryptoHelper);
			if (credential.ID != null)
			{
			    // Reads the stored row back so the notification reflects what was saved.
			    var credentialEntity = _databaseProxy.GetCredential(owner, credential.ID.Value);
				IndicationPublisher.CreateV3().ReportIndication(new CredentialIndication(IndicationType.System_InstanceCreated, credentialEntity));
			}
		}

		/// <summary>
		/// Edits a credential with the specified id.
		/// </summary>
		/// <typeparam name="TCredential">Instance of credential</typeparam>
		/// <param name="owner">Credential owner</param>
		/// <param name="credential">Credential object with properties specified by the user</param>
		/// <exception cref="System.ArgumentNullException">Thrown when owner or credential is null</exception>
		/// <exception cref="System.ArgumentException ">Thrown when credential ID is null</exception>
		public void UpdateCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new()
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));
			if (credential == null)
				throw new ArgumentNullException(nameof(credential));
			if (credential.ID == null)
				throw new ArgumentException("Credential.ID is null");

			var credentialMetaData = _credentialMetaDataCache.GetCredentialMetaData<TCredential>();
			// The row is read before the update so the notification can list the earlier values.
			var previousCredentialEntity = _databaseProxy.GetCredential(owner, credential.ID.Value);
			_databaseProxy.UpdateCredential(owner, credential, credentialMetaData, _serializerCache, _cryptoHelper);
			// A successful save replaced the secret fields, so the object is no longer treated as
			// broken.
			credential.IsBroken = false;
			// Reads the row back after the save, giving the new side of the comparison.
			var credentialEntity = _databaseProxy.GetCredential(owner, credential.ID.Value);
			IndicationPublisher.CreateV3().ReportIndication(new CredentialIndication(IndicationType.System_InstanceModified, credentialEntity, previousCredentialEntity));
		}

		/// <summary>
		/// Deletes credential with the specified owner and credential id
		/// </summary>
		/// <param name="owner">Owner of credential</param>
		/// <param name="credentialId">Credential id</param>
		/// <exception cref="System.ArgumentNullException">Thrown when owner is null or empty</exception>
		public void DeleteCredential(string owner, int credentialId)
		{
			if (string.IsNullOrEmpty(owner))
				throw new ArgumentNullException(nameof(owner));

			// The row is read before deletion, because it cannot be read afterwards and the
			// notification needs it.
			var credentialEntity = _databaseProxy.GetCredential(owner, credentialId);
			_databaseProxy.DeleteCredential(owner, credentialId);
			IndicationPublisher.CreateV3().ReportIndication(new CredentialIndication(IndicationType.System_InstanceDeleted, credentialEntity));
		}

		
		/// <summary>
		/// Retrieves credentials meta data
		/// </summary>
		/// <typeparam name="TCredential">Type of the credential</typeparam>
		/// <returns>Credential meta data object</returns>
		public CredentialMetaData GetCredentialMetaData<TCredential>() where TCredential : Credential, new()
		{
			return _credentialMetaDataCache.GetCredentialMetaData<TCredential>();
		}
	}
}
