/*
 * Read-facing credential lookup API that delegates every call to one ICredentialDAL. The public
 * constructors both build a ReadOnlyCredentialDAL over a DatabaseProxy, differing only in the
 * crypto helper they pass. The overloads fill in fixed defaults for ignoreDecryptErrors,
 * includeDerivedTypes and decrypt where the caller omits them, and otherwise forward all arguments
 * unchanged. Results, and any exceptions, come straight from the DAL.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Core.SharedCredentials.Utility;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials
{
    public class CredentialProvider
    {
        /// <summary>
        /// Set once at construction and never null; every lookup below goes through it.
        /// </summary>
        internal readonly ICredentialDAL _credentialDal;

        /// <summary>
        /// Uses a new CryptoHelper for decryption.
        /// </summary>
        public CredentialProvider() : this(new ReadOnlyCredentialDAL(new DatabaseProxy(), new CryptoHelper()))
        {
        }

        /// <summary>
        /// Lets the caller choose the crypto helper while keeping the read-only DAL and a new
        /// DatabaseProxy.
        /// </summary>
        public CredentialProvider(ICryptoHelper cryptoHelper) : this(new ReadOnlyCredentialDAL(new DatabaseProxy(), cryptoHelper))
        {
        }

        /// <summary>
        /// Rejects a null DAL here, so no later call can fail on a missing one.
        /// </summary>
        internal CredentialProvider(ICredentialDAL credentialDal)
        {
            _credentialDal = credentialDal ?? throw new System.ArgumentNullException(nameof(credentialDal));
        }

        /// <summary>
        /// Forwards only the ID; any owner filtering is left to the DAL.
        /// </summary>
        public TCredential GetCredential<TCredential>(int id) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredential<TCredential>(id);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(IEnumerable<int> ids) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentials<TCredential>(ids);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>() where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentials<TCredential>();
        }
        
        public TCredential GetCredential<TCredential>(string owner, int id) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredential<TCredential>(owner, id);
        }

        /// <summary>
        /// Passes includeDerivedTypes as false, so this matches the five-argument overload with
        /// derived types off.
        /// </summary>
        public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredential<TCredential>(owner, id, ignoreDecryptErrors, false);
        }

        /// <summary>
        /// This overload and the other includeDerivedTypes overloads drop the new() constraint, so
        /// an abstract TCredential such as SnmpCredentials can be requested.
        /// </summary>
        public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return _credentialDal.GetCredential<TCredential>(owner, id, ignoreDecryptErrors, includeDerivedTypes);
        }

        /// <summary>
        /// The only single-credential overload that passes decrypt through; the other overloads do
        /// not supply it.
        /// </summary>
        public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt) where TCredential : Credential
        {
            return _credentialDal.GetCredential<TCredential>(owner, id, ignoreDecryptErrors, includeDerivedTypes, decrypt);
        }

        /// <summary>
        /// Passes includeDerivedTypes as false and applies no owner filter.
        /// </summary>
        public IEnumerable<TCredential> GetCredentials<TCredential>(bool ignoreDecryptErrors) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentials<TCredential>(ignoreDecryptErrors, false);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return _credentialDal.GetCredentials<TCredential>(ignoreDecryptErrors, includeDerivedTypes);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentials<TCredential>(owner);
        }

        /// <summary>
        /// Same default as the unowned form: includeDerivedTypes is false.
        /// </summary>
        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentials<TCredential>(owner, ignoreDecryptErrors, false);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return _credentialDal.GetCredentials<TCredential>(owner, ignoreDecryptErrors, includeDerivedTypes);
        }

        /// <summary>
        /// The only list overload that passes decrypt through.
        /// </summary>
        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt) where TCredential : Credential
        {
            return _credentialDal.GetCredentials<TCredential>(owner, ignoreDecryptErrors, includeDerivedTypes, decrypt);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentials<TCredential>(owner, name);
        }

        /// <summary>
        /// Passes includeDerivedTypes as false for the owner-and-name lookup.
        /// </summary>
        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentials<TCredential>(owner, name, ignoreDecryptErrors, false);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return _credentialDal.GetCredentials<TCredential>(owner, name, ignoreDecryptErrors, includeDerivedTypes);
        }

        /// <summary>
        /// Returns whatever ID-to-name map the DAL builds for the owner.
        /// </summary>
        public IDictionary<int, string> GetCredentialNames<TCredential>(string owner) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentialNames<TCredential>(owner);
        }
    }
}
