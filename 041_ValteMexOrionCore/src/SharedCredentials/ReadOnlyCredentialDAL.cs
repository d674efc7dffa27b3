/*
 * Reads shared credentials through an injected database proxy and turns the returned entities into
 * typed credential objects, while the insert, update and delete methods throw
 * NotSupportedException. Single-credential reads all go through GetCredentialInner, which fetches
 * one entity, hands it to a ReflectionHelper built from the shared metadata cache and crypto
 * helper, and throws CredentialNotFoundException when the lookup or the construction yields
 * nothing. List reads go through GetCredentialsByIds or GetCredentialsByOwner, or query by name
 * directly, and return whatever ConstructCredentials yields. The metadata and serializer caches
 * are static, so every instance of the class shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;
using ValteMex.Orion.Core.SharedCredentials.Utility;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials
{
    internal class ReadOnlyCredentialDAL : ICredentialDAL
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Static and shared with GetCredentialMetaData below, so each credential type's properties
        /// are scanned by reflection once and then reused by every instance.
        /// </summary>
        internal static readonly CredentialMetaDataCache _credentialMetaDataCache = new CredentialMetaDataCache();
        internal static readonly XmlStrippedSerializerCache _serializerCache = new XmlStrippedSerializerCache();
        internal readonly IDatabaseProxy _databaseProxy;
        internal readonly ICryptoHelper _cryptoHelper;

        internal ReadOnlyCredentialDAL(IDatabaseProxy databaseProxy, ICryptoHelper cryptoHelper)
        {
            // Checking both dependencies here lets every read method use them without further null
            // checks.
            _databaseProxy = databaseProxy ?? throw new ArgumentNullException("databaseProxy");
            _cryptoHelper = cryptoHelper ?? throw new ArgumentNullException("cryptoHelper");
        }

        /// <summary>
        /// Overloads that take an owner reject a null or empty one before any lookup, while
        /// GetCredential(int id) passes null as the owner.
        /// </summary>
        public TCredential GetCredential<TCredential>(string owner, int id) where TCredential : Credential, new()
        {
            if (string.IsNullOrEmpty(owner))
            {
                throw new ArgumentNullException("owner");
            }
            // Arguments mean: match TCredential exactly, do not ignore decryption errors, and
            // decrypt the values.
            return GetCredentialInner<TCredential>(owner, id, false, false, true);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>() where TCredential : Credential, new()
        {
            return GetCredentialsByIds<TCredential>();
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(IEnumerable<int> credentialIDs) where TCredential : Credential, new()
        {
            return GetCredentialsByIds<TCredential>(credentialIDs);
        }

        public TCredential GetCredential<TCredential>(int id) where TCredential : Credential, new()
        {
            return GetCredentialInner<TCredential>(null, id, false, false, true);
        }

        /// <summary>
        /// This overload and the one below lack the new() constraint, so TCredential may be an
        /// abstract base type when includeDerivedTypes is true; decrypt defaults to true here.
        /// </summary>
        public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            if (string.IsNullOrEmpty(owner))
            {
                throw new ArgumentNullException("owner");
            }

            return GetCredentialInner<TCredential>(owner, id, ignoreDecryptErrors, includeDerivedTypes);
        }

        public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt) where TCredential : Credential
        {
            if (string.IsNullOrEmpty(owner))
            {
                throw new ArgumentNullException("owner");
            }

            return GetCredentialInner<TCredential>(owner, id, ignoreDecryptErrors, includeDerivedTypes, decrypt);
        }

        private TCredential GetCredentialInner<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt = true) where TCredential : Credential
        {
            // With includeDerivedTypes the proxy is asked by owner and id only, and fitting the
            // entity to TCredential is left to ReflectionHelper; otherwise typeof(TCredential) is
            // also passed to the proxy.
            var credential = includeDerivedTypes
                ? _databaseProxy.GetCredential(owner, id)
                : _databaseProxy.GetCredential(owner, typeof(TCredential), id);

            if (credential == null)
            {
                var credentalNotFoundMessage = string.Format("Unable to find credential with ID = {0}, owner = {1} and credentialType = {2}",
                    id, owner, typeof(TCredential).FullName);
                _log.Error(credentalNotFoundMessage);
                throw new CredentialNotFoundException(credentalNotFoundMessage);
            }

            var helper = new ReflectionHelper(_credentialMetaDataCache, _cryptoHelper);
            // The single entity is wrapped in a one-element array so the list-based construction
            // path can be reused; FirstOrDefault turns an empty result into null.
            var returnCredential = helper.ConstructCredentials<TCredential>(owner, new[] {credential},
                _serializerCache, ignoreDecryptErrors, includeDerivedTypes, decrypt).FirstOrDefault();

            // An entity that was found but produced no credential throws the same exception type
            // as a missing one, so callers cannot tell the two apart by type.
            if (returnCredential == null)
            {
                // The fourth argument only shows up when includeDerivedTypes adds the {3} clause;
                // otherwise string.Format ignores it, e.g. id 7 gives "...ID = 7, owner = x and
                // credentialType = T is corrupted".
                var noCredentalMessage = string.Format("The credential with ID = {0}, owner = {1} and credentialType = {2} is corrupted" +
                    (includeDerivedTypes ? " or could not be cast to the requested type of {3}" : string.Empty),
                    id, owner, credential.CredentialType, typeof(TCredential).FullName);
                _log.Error(noCredentalMessage);
                throw new CredentialNotFoundException(noCredentalMessage);
            }

            return returnCredential;
        }

        /// <summary>
        /// A null credentialIds means all credentials of TCredential for any owner.
        /// </summary>
        private IEnumerable<TCredential> GetCredentialsByIds<TCredential>(IEnumerable<int> credentialIds = null) where TCredential : Credential, new()
        {
            // Materialized once so the same list goes both to the proxy and, on failure, into the
            // error message.
            var credentialIdList = credentialIds == null ? null : credentialIds.ToList();
            var credentials = 
                _databaseProxy.GetCredentials(null, typeof(TCredential), credentialIdList);

            // A null result with no id filter is treated as "nothing stored" and gives an empty
            // sequence; with an id filter it is an error naming the requested ids.
            if (credentials == null)
            {
                if (credentialIds == null)
                {
                    return Enumerable.Empty<TCredential>();
                }

                string filterIds = FilterBuilder.GetStringFilter(credentialIdList);
                var noCredentalMessage = "Unable to find credential with IDs = " + filterIds + " and credentialType = " + typeof(TCredential).FullName;
                _log.Error(noCredentalMessage);
                throw new CredentialNotFoundException(noCredentalMessage);
            }

            var helper = new ReflectionHelper(_credentialMetaDataCache, _cryptoHelper);
            // Fixed options: no owner, exact type only, decryption errors not ignored, values
            // decrypted.
            return helper.ConstructCredentials<TCredential>(null, credentials, _serializerCache, false, false, true);
        }

        /// <summary>
        /// Passes a null owner without checking, unlike the owner-taking overloads below.
        /// </summary>
        public IEnumerable<TCredential> GetCredentials<TCredential>(bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return GetCredentialsByOwner<TCredential>(null, ignoreDecryptErrors, includeDerivedTypes);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner) where TCredential : Credential, new()
        {
            if (string.IsNullOrEmpty(owner))
            {
                throw new ArgumentNullException("owner");
            }
            return GetCredentialsByOwner<TCredential>(owner, false, false);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return GetCredentials<TCredential>(owner, ignoreDecryptErrors, includeDerivedTypes, true);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt) where TCredential : Credential
        {
            if (string.IsNullOrEmpty(owner))
            {
                throw new ArgumentNullException("owner");
            }

            return GetCredentialsByOwner<TCredential>(owner, ignoreDecryptErrors, includeDerivedTypes, decrypt);
        }

        /// <summary>
        /// The proxy result goes to ConstructCredentials with no not-found check, unlike
        /// GetCredentialsByIds.
        /// </summary>
        private IEnumerable<TCredential> GetCredentialsByOwner<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt = true) where TCredential : Credential
        {
            var credentials = includeDerivedTypes
                ? _databaseProxy.GetCredentials(owner)
                : _databaseProxy.GetCredentials(typeof(TCredential), owner);

            var helper = new ReflectionHelper(_credentialMetaDataCache, _cryptoHelper);
            return helper.ConstructCredentials<TCredential>(owner, credentials, _serializerCache, ignoreDecryptErrors, includeDerivedTypes, decrypt);
        }

        /// <summary>
        /// The owner check is done by the overload this delegates to.
        /// </summary>
        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name)
            where TCredential : Credential, new()
        {
            return GetCredentials<TCredential>(owner, name, false, false);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            if (string.IsNullOrEmpty(owner))
            {
                throw new ArgumentNullException("owner");
            }

            // Here includeDerivedTypes is passed to the proxy as an argument instead of selecting
            // a different proxy method.
            var credentialEntities = _databaseProxy.GetCredentials(typeof(TCredential), owner, name, includeDerivedTypes);
            var helper = new ReflectionHelper(_credentialMetaDataCache, _cryptoHelper);
            return helper.ConstructCredentials<TCredential>(owner, credentialEntities, _serializerCache, ignoreDecryptErrors, includeDerivedTypes, true);
        }

        public IDictionary<int, string> GetCredentialNames<TCredential>(string owner) where TCredential : Credential, new()
        {
            if (string.IsNullOrEmpty(owner))
            {
                throw new ArgumentNullException("owner");
            }
            // ToDictionary throws ArgumentException if the proxy returns two names with the same
            // ID.
            return _databaseProxy.GetCredentialNames(typeof(TCredential), owner).ToDictionary(c => c.ID, c => c.Name);
        }

        /// <summary>
        /// Virtual, so a derived class can override the write methods to support them.
        /// </summary>
        public virtual void InsertCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new()
        {
            throw new NotSupportedException("InsertCredential method not supported by ReadOnlyCredentialDAL");
        }

        public virtual void UpdateCredential<TCredential>(string owner, TCredential credential)
            where TCredential : Credential, new()
        {
            throw new NotSupportedException("UpdateCredential method not supported by ReadOnlyCredentialDAL");
        }

        public virtual void DeleteCredential(string owner, int credentialId)
        {
            throw new NotSupportedException("DeleteCredential method not supported by ReadOnlyCredentialDAL");
        }

        /// <summary>
        /// Answered from the static metadata cache only; no database call is made.
        /// </summary>
        public CredentialMetaData GetCredentialMetaData<TCredential>() where TCredential : Credential, new()
        {
            return _credentialMetaDataCache.GetCredentialMetaData<TCredential>();
        }
    }
}
