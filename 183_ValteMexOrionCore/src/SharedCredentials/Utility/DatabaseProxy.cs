/*
 * Reads and writes shared credentials and their named properties in the Credential and
 * CredentialProperty tables. When SharedCredentialCacheEnabled is set, most reads filter the
 * in-memory CredentialCache; otherwise they run LINQ queries that group-join each credential with
 * its properties, sorted by property name. Writes issue parameterized SQL through SqlHelper and
 * store each property as stripped XML, encrypted when its metadata says so. Insert, update and
 * delete each clear CredentialCache afterwards so later cached reads reload. An insert must obtain
 * the new identity before it writes properties, because property rows are keyed by that ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.SqlClient;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using ValteMex.Logging;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    internal class DatabaseProxy : IDatabaseProxy
	{
		/// <summary>
		/// Used only to log which properties are enumerated while a write command is built; the log
		/// line has the property name and encryption flag but not the value.
		/// </summary>
		private static readonly Log _log = new Log();

	    public CredentialEntity GetCredential(string owner, Type credentialType, int credentialId)
	    {
	        // Wraps the single ID in an array so the list overload does the filtering;
	        // FirstOrDefault yields null when no credential matches the ID, owner and type.
	        return GetCredentials(owner, credentialType, new[] {credentialId}).FirstOrDefault();
	    }

        public CredentialEntity GetCredential(string owner, int credentialId)
	    {
	        return GetCredentials(owner, new[] {credentialId}).FirstOrDefault();
	    }

        /// <summary>
        /// A null credentialIds means no ID filter, and an empty owner matches every owner; both
        /// the cache path and the database path follow these rules.
        /// </summary>
        public IEnumerable<CredentialEntity> GetCredentials(string owner, Type credentialType, IEnumerable<int> credentialIds)
        {
            if (SharedCredentialsSettings.Instance.SharedCredentialCacheEnabled)
            {
                return GetCredentialsFromCache(owner, credentialIds, credentialType, null, false);
            }
            
            using (var connection = DatabaseFunctions.CreateConnection())
			using (var db = new ValteMexOrionDb(connection))
			{
				if (credentialIds == null)
				{
					// The group join acts as a left join, so a credential with no property rows
					// still comes back, with an empty Properties array.
					return (from cred in db.Credential
							join props in db.CredentialProperty on cred.ID equals props.CredentialID into credentials
							where cred.CredentialType == credentialType.FullName && (string.IsNullOrEmpty(owner) || cred.CredentialOwner == owner)
							orderby cred.ID
							select new CredentialEntity(cred) { Properties = credentials.OrderBy(p => p.Name).Select(p => new CredentialPropertyEntity(p)).ToArray() }).ToArray();
				}

				// With a non-null credentialIds, Contains restricts the query to those IDs; an
				// empty collection therefore returns no credentials.
				return (from cred in db.Credential
						join props in db.CredentialProperty on cred.ID equals props.CredentialID into credentials
						where cred.CredentialType == credentialType.FullName && (string.IsNullOrEmpty(owner) || cred.CredentialOwner == owner)
							  && credentialIds.Contains(cred.ID)
						orderby cred.ID
						select new CredentialEntity(cred) { Properties = credentials.OrderBy(p => p.Name).Select(p => new CredentialPropertyEntity(p)).ToArray() }).ToArray();
			}
        }

        /// <summary>
        /// Same as the typed overload but with no credential type filter, so credentials of every
        /// type are returned.
        /// </summary>
        public IEnumerable<CredentialEntity> GetCredentials(string owner, IEnumerable<int> credentialIds)
        {
            if (SharedCredentialsSettings.Instance.SharedCredentialCacheEnabled)
            {
                return GetCredentialsFromCache(owner, credentialIds, null, null, false);
            }
            
            using (var connection = DatabaseFunctions.CreateConnection())
			using (var db = new ValteMexOrionDb(connection))
			{
				if (credentialIds == null)
				{
					return (from cred in db.Credential
							join props in db.CredentialProperty on cred.ID equals props.CredentialID into credentials
							where string.IsNullOrEmpty(owner) || cred.CredentialOwner == owner
							orderby cred.ID
							select new CredentialEntity(cred) { Properties = credentials.OrderBy(p => p.Name).Select(p => new CredentialPropertyEntity(p)).ToArray() }).ToArray();
				}

				return (from cred in db.Credential
						join props in db.CredentialProperty on cred.ID equals props.CredentialID into credentials
						where (string.IsNullOrEmpty(owner) || cred.CredentialOwner == owner)
							  && credentialIds.Contains(cred.ID)
						orderby cred.ID
						select new CredentialEntity(cred) { Properties = credentials.OrderBy(p => p.Name).Select(p => new CredentialPropertyEntity(p)).ToArray() }).ToArray();
			}
        }

        public IEnumerable<CredentialEntity> GetCredentials(Type credentialType, string owner)
	    {
	        // Resolves to the typed three-argument overload with no ID filter, returning all
	        // credentials of that type for the owner.
	        return GetCredentials(owner, credentialType, null);
	    }

        public IEnumerable<CredentialEntity> GetCredentials(string owner)
        {
            // The null binds to the IEnumerable<int> parameter, the only two-argument overload
            // whose first parameter is a string, so this returns every credential of the owner, or
            // of all owners when owner is empty.
            return GetCredentials(owner, null);
        }

	    /// <summary>
	    /// On the database path the owner must match exactly and name is a LIKE pattern, so % and _
	    /// act as wildcards there. When includeDerivedTypes is true the type condition is dropped
	    /// entirely, not narrowed to subclasses. Results are sorted by name, then ID.
	    /// </summary>
	    public IEnumerable<CredentialEntity> GetCredentials(Type credentialType, string owner, string name, bool includeDerivedTypes)
        {
            if (SharedCredentialsSettings.Instance.SharedCredentialCacheEnabled)
            {
                return GetCredentialsFromCache(owner, null, credentialType, name, includeDerivedTypes);
            }
            
            using (var connection = DatabaseFunctions.CreateConnection())
			using (var db = new ValteMexOrionDb(connection))
			{
				return (from cred in db.Credential
						join props in db.CredentialProperty on cred.ID equals props.CredentialID into credentials
						where (includeDerivedTypes || cred.CredentialType == credentialType.FullName)
							  && cred.CredentialOwner == owner
							  && SqlMethods.Like(cred.Name, name)
						orderby cred.Name, cred.ID
						select new CredentialEntity(cred) { Properties = credentials.OrderBy(p => p.Name).Select(p => new CredentialPropertyEntity(p)).ToArray() }).ToArray();
			}
        }

        /// <summary>
        /// Always reads the database, even when the cache is enabled. The credentials themselves
        /// are not ordered; only each credential's properties are.
        /// </summary>
        public IEnumerable<CredentialEntity> GetAllCredentials()
        {
            using (var connection = DatabaseFunctions.CreateConnection())
            using (var db = new ValteMexOrionDb(connection))
            {
                return (from cred in db.Credential
                        join props in db.CredentialProperty on cred.ID equals props.CredentialID into credentials
                        select new CredentialEntity(cred) { Properties = credentials.OrderBy(p => p.Name).Select(p => new CredentialPropertyEntity(p)).ToArray() })
                    .ToArray();
            }
        }

		/// <summary>
		/// Skips the property join, so the returned entities have no Properties assigned; useful
		/// for listing names cheaply. The owner must match exactly, and the cache is not consulted.
		/// </summary>
		public IEnumerable<CredentialEntity> GetCredentialNames(Type credentialType, string owner)
		{
			using (var connection = DatabaseFunctions.CreateConnection())
			using (var db = new ValteMexOrionDb(connection))
			{
				return (from cred in db.Credential
						where cred.CredentialType == credentialType.FullName && cred.CredentialOwner == owner
						orderby cred.Name, cred.ID
						select new CredentialEntity(cred)).ToArray();
			}
		}

	    /// <summary>
	    /// Filters the cached list, then re-sorts to match the database paths: by ID, or by name
	    /// then ID when a name is given.
	    /// </summary>
	    private IEnumerable<CredentialEntity> GetCredentialsFromCache(string owner, IEnumerable<int> credentialIds, Type credentialType, string name, bool includeDerivedTypes)
        {
            var credentials = TryGetCredentialsFromCache(owner, credentialIds, credentialType, name, includeDerivedTypes);
            // If some requested IDs are missing from the cache, the cache is cleared and the
            // filter runs once more. For example, ids {3, 7} with only 3 cached gives 1 versus 2,
            // which forces a reload. Duplicate IDs such as {5, 5} also make the counts differ and
            // trigger a reload.
            if (credentialIds != null && credentialIds.Any() && credentials.Length != credentialIds.Count())
            {
                CredentialCache.ClearCache();
                credentials = TryGetCredentialsFromCache(owner, credentialIds, credentialType, name, includeDerivedTypes);
            }

            if (credentials.Length > 1)
            {
                if (string.IsNullOrEmpty(name))
                {
                    credentials = credentials.OrderBy(credential => credential.ID).ToArray();
                }
                else
                {
                    credentials = credentials.OrderBy(credential => credential.Name).ThenBy(credential => credential.ID).ToArray();
                }
            }

            return credentials;
        }

        private CredentialEntity[] TryGetCredentialsFromCache(string owner, IEnumerable<int> credentialIds, Type credentialType, string name, bool includeDerivedTypes)
        {
            return CredentialCache.GetAllCredentials().Where((credential) =>
            {
                // An empty owner argument matches every credential; otherwise the owner must match
                // exactly.
                bool ownerCondition = string.IsNullOrEmpty(owner) || credential.CredentialOwner == owner;
                // A null credentialIds skips the ID filter; Contains walks the collection again
                // for each cached credential.
                bool idCondition = credentialIds == null || credentialIds.Contains(credential.ID);
                // A null credentialType, or includeDerivedTypes set, accepts every type; otherwise
                // the stored full type name must match exactly.
                bool typeCondition = includeDerivedTypes || credentialType == null || credentialType.FullName == credential.CredentialType;
                // The whole name must match, ignoring case as the database's LIKE does under its
                // default collation; wildcard characters are matched literally.
                bool nameCondition = string.IsNullOrEmpty(name) || credential.Name.Equals(name, StringComparison.OrdinalIgnoreCase);
                return ownerCondition && idCondition && typeCondition && nameCondition;
            }).ToArray();
        }

        public void InsertCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache,
			ICryptoHelper cryptoHelper) where TCredential : Credential, new()
		{
			// SELECT @@IDENTITY in the same batch returns the identity just generated for the new
			// Credential row, which becomes the credential's ID.
			using (SqlCommand command = SqlHelper.GetTextCommand(
				"\r\nINSERT Credential(Name, Description, CredentialType, CredentialOwner) VALUES (@Name, @Description, @CredentialType, @Owner);\r\nSELECT @@IDENTITY"))
			{
				command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = credential.Name;
				command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = credential.Description ?? (object)DBNull.Value;
				command.Parameters.Add("@CredentialType", SqlDbType.VarChar).Value = credentialMetaData.Type.FullName;
				command.Parameters.Add("@Owner", SqlDbType.VarChar).Value = owner;

				credential.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(command));
				// ID and Owner are written back onto the caller's object, and the property step
				// below reads credential.ID.Value, so this insert must run first.
				credential.Owner = owner;
			}

			// Starts from empty command text; AddCredentialPropertySqlCommand fills in one upsert
			// per property and adds @CredentialId, because no such parameter exists yet.
			using (SqlCommand command = SqlHelper.GetTextCommand(string.Empty))
			{
				AddCredentialPropertySqlCommand(command, credential, credentialMetaData, serializerCache, cryptoHelper);
				SqlHelper.ExecuteNonQuery(command);
			}
			
			CredentialCache.ClearCache();
		}

		public void UpdateCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache,
			ICryptoHelper cryptoHelper) where TCredential : Credential, new()
		{
			// The ID selects both the Credential row and the property rows, so an unsaved
			// credential is rejected before any SQL is built.
			if (credential.ID == null)
				throw new ArgumentNullException("credential.ID");

			StringBuilder commandText = new StringBuilder();
			commandText.Append(
				"\r\nUPDATE Credential SET Name = @Name, Description = @Description\r\nWHERE CredentialType = @CredentialType AND CredentialOwner = @Owner AND ID = @CredentialId;");

			using (SqlCommand command = SqlHelper.GetTextCommand(commandText.ToString()))
			{
				command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = credential.Name;
				command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = credential.Description ?? (object)DBNull.Value;
				command.Parameters.Add("@CredentialType", SqlDbType.VarChar).Value = credentialMetaData.Type.FullName;
				command.Parameters.Add("@Owner", SqlDbType.VarChar).Value = owner;
				// Because @CredentialId already exists here, AddCredentialPropertySqlCommand does
				// not add its own Int parameter.
				command.Parameters.Add("@CredentialId", SqlDbType.VarChar).Value = credential.ID;

				AddCredentialPropertySqlCommand(command, credential, credentialMetaData, serializerCache, cryptoHelper);

				SqlHelper.ExecuteNonQuery(command);
			}

			CredentialCache.ClearCache();
		}

		private static void AddCredentialPropertySqlCommand<TCredential>(SqlCommand command, TCredential credential, CredentialMetaData credentialMetaData,
			XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new()
		{
			StringBuilder commandText = new StringBuilder(command.CommandText);
			if (command.Parameters.Contains("@CredentialId") == false)
				command.Parameters.Add("@CredentialId", SqlDbType.Int).Value = credential.ID.Value;

			var i = 0;
			foreach (var credentialProperty in credentialMetaData.CredentialProperties)
			{
				// Reads the value by reflection from the property described in the metadata; the
				// dictionary key is the name stored in CredentialProperty.Name.
				object propertyValue = credentialProperty.Value.Property.GetValue(credential, null);
				
				_log.DebugFormat("Enumerated credential property: {0} {1}", credentialProperty.Key, credentialProperty.Value.IsEncrypted ? "(Encrypted)" : "");

				commandText.AppendFormat(@"
                IF EXISTS(SELECT CredentialID FROM CredentialProperty WHERE CredentialID = @CredentialId AND Name = @PropertyName{0})
	                UPDATE CredentialProperty SET Value = @PropertyValue{0}, Encrypted = @Encrypted{0} WHERE CredentialID = @CredentialId AND Name = @PropertyName{0}
                ELSE
	                INSERT CredentialProperty(CredentialID, Name, Value, Encrypted) VALUES (@CredentialId, @PropertyName{0}, @PropertyValue{0}, @Encrypted{0})", i);
				command.Parameters.Add(string.Format("@PropertyName{0}", i), SqlDbType.VarChar).Value = credentialProperty.Key;
				command.Parameters.Add(string.Format("@PropertyValue{0}", i), SqlDbType.NVarChar).Value = DetermineDatabaseValue(credentialProperty.Value.IsEncrypted, propertyValue, serializerCache,
					cryptoHelper);
				command.Parameters.Add(string.Format("@Encrypted{0}", i), SqlDbType.Bit).Value = credentialProperty.Value.IsEncrypted ? 1 : 0;
				i++;
			}
			command.CommandText = commandText.ToString();
		}

		/// <summary>
		/// A null value is stored as SQL NULL without serializing. Otherwise the value is
		/// serialized with the serializer for its runtime type, and encryption is applied to the
		/// XML text only when the property is flagged.
		/// </summary>
		internal static SqlString DetermineDatabaseValue(bool encrypted, object propertyValue, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper)
		{
			if (propertyValue == null)
				return SqlString.Null;

			string serializedXmlValue = serializerCache.GetSerializer(propertyValue.GetType()).SerializeToStrippedXml(propertyValue);

			if (encrypted)
			{
				serializedXmlValue = cryptoHelper.Encrypt(serializedXmlValue);
			}

			return new SqlString(serializedXmlValue);
		}

        public void DeleteCredential(string owner, int credentialId)
		{
			// Property rows are deleted before the credential row, so no properties are left
			// pointing at a removed ID. The subquery limits that delete to credentials the owner
			// holds; for another owner's ID both statements affect nothing.
			using (SqlCommand command = SqlHelper.GetTextCommand(
				"\r\nDELETE FROM CredentialProperty WHERE CredentialID = (SELECT ID FROM Credential WHERE ID = @CredentialId AND CredentialOwner = @Owner);\r\nDELETE FROM Credential WHERE ID = @CredentialId AND CredentialOwner = @Owner")
				)
			{
				command.Parameters.Add("@Owner", SqlDbType.VarChar).Value = owner;
				command.Parameters.Add("@CredentialId", SqlDbType.VarChar).Value = credentialId;
				SqlHelper.ExecuteNonQuery(command);
			}

			// Cleared even when nothing was deleted, so the next cached read rebuilds the cache
			// from the database.
			CredentialCache.ClearCache();
		}
    }
}
