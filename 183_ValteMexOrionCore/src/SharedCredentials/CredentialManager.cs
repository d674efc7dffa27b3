/*
 * Passes credential reads and writes for an owner straight to a CredentialDAL, adding only ID
 * checks before insert, update and delete. Overloads that take only ignoreDecryptErrors call the
 * DAL with includeDerivedTypes set to false. Overloads that take includeDerivedTypes drop the
 * new() constraint. Deleting by credential object reduces to deleting by owner and numeric ID.
 */
using System;
using System.Collections.Generic;

using ValteMex.Orion.Core.SharedCredentials.Exceptions;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Core.SharedCredentials.Utility;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials
{
	/// <summary>
	/// Thin facade over CredentialDAL. Every read and write goes through a CredentialDAL built in
	/// the constructor, and the instance holds no other state.
	/// </summary>
	public class CredentialManager : CredentialProvider, ISharedCredentialManager
    {
		#region Constructors

		/// <summary>
		/// Uses a new DatabaseProxy and CryptoHelper, so callers need no dependencies at hand.
		/// </summary>
		public CredentialManager()
			: this(new DatabaseProxy(), new CryptoHelper())
		{
		}

		/// <summary>
		/// Lets the caller choose the crypto helper while still using a default DatabaseProxy.
		/// </summary>
		public CredentialManager(ICryptoHelper cryptoHelper)
			: this(new DatabaseProxy(), cryptoHelper)
		{
		}

		/// <summary>
		/// Both dependencies can be injected here, and the constructor throws ArgumentNullException
		/// when either is null.
		/// </summary>
		internal CredentialManager(IDatabaseProxy databaseProxy, ICryptoHelper cryptoHelper)
			: base(new CredentialDAL(databaseProxy, cryptoHelper))
		{
			if (databaseProxy == null)
			{
				throw new ArgumentNullException("databaseProxy");
			}

			if (cryptoHelper == null)
			{
				throw new ArgumentNullException("cryptoHelper");
			}

			// Every method below goes through this stored DAL.
			_credentialDal = new CredentialDAL(databaseProxy, cryptoHelper);
		}

		#endregion

		#region ISharedCredentialManager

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

        public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors) where TCredential : Credential, new()
        {
            // Passing false for includeDerivedTypes keeps this overload to TCredential itself, in
            // line with its new() constraint.
            return _credentialDal.GetCredential<TCredential>(owner, id, ignoreDecryptErrors, false);
        }

        /// <summary>
        /// This overload drops the new() constraint, so TCredential may be a type with no public
        /// parameterless constructor, such as an abstract base whose derived rows are wanted.
        /// </summary>
        public TCredential GetCredential<TCredential>(string owner, int id, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return _credentialDal.GetCredential<TCredential>(owner, id, ignoreDecryptErrors, includeDerivedTypes);
        }

		/// <summary>
		/// Same pattern as the single-credential overload: the ignoreDecryptErrors choice is passed
		/// through and includeDerivedTypes is fixed to false.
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

		public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors) where TCredential : Credential, new()
        {
            // Fixes includeDerivedTypes to false, as the other overloads that carry the new()
            // constraint do.
            return _credentialDal.GetCredentials<TCredential>(owner, ignoreDecryptErrors, false);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return _credentialDal.GetCredentials<TCredential>(owner, ignoreDecryptErrors, includeDerivedTypes);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name) where TCredential : Credential, new()
        {
            return _credentialDal.GetCredentials<TCredential>(owner, name);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors) where TCredential : Credential, new()
        {
            // Owner and name filters are passed through unchanged, and includeDerivedTypes is
            // false.
            return _credentialDal.GetCredentials<TCredential>(owner, name, ignoreDecryptErrors, false);
        }

        public IEnumerable<TCredential> GetCredentials<TCredential>(string owner, string name, bool ignoreDecryptErrors, bool includeDerivedTypes) where TCredential : Credential
        {
            return _credentialDal.GetCredentials<TCredential>(owner, name, ignoreDecryptErrors, includeDerivedTypes);
        }

		#endregion

		#region Public Methods

        /// <summary>
        /// The DAL builds the mapping; this method only forwards the owner and the type.
        /// </summary>
        public IDictionary<int, string> GetCredentialNames<TCredential>(string owner) where TCredential : Credential, new()
        {
			return _credentialDal.GetCredentialNames<TCredential>(owner);
        }

		public void AddCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new()
		{
			// An ID that is already set marks a stored credential, so inserting it again is
			// refused. A null credential fails here with NullReferenceException before reaching
			// the DAL.
			if (credential.ID.HasValue)
			{
				throw new ExistingCredentialInsertedException();
			}

			_credentialDal.InsertCredential(owner, credential);
		}

		public void UpdateCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new()
		{
			// An update needs the stored ID to find its row. The exception names "credential.ID"
			// as the parameter that is missing.
			if (!credential.ID.HasValue)
			{
				throw new ArgumentNullException("credential.ID");
			}

			_credentialDal.UpdateCredential(owner, credential);
		}

        public void DeleteCredential<TCredential>(string owner, TCredential credential) where TCredential : Credential, new()
		{
			if (!credential.ID.HasValue)
			{
				throw new ArgumentNullException("credential.ID");
			}

			// Only the ID is used from here on, so the other field values of the passed credential
			// do not affect which row is deleted.
			DeleteCredential(owner, credential.ID.Value);
		}

		public void DeleteCredential(string owner, int credentialId)
		{
			_credentialDal.DeleteCredential(owner, credentialId);
		}

		#endregion

        #region Private Fields

		private readonly CredentialDAL _credentialDal;

        #endregion
    }
}
