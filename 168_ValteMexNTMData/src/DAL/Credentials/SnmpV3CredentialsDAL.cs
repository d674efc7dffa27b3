/*
 * Reads and writes SNMPv3 credential rows in the SnmpV3Credentials table, turning each row into an
 * SnmpCredentialsV3 object. The privacy and authentication method names and their keys are
 * AES-encrypted when written and decrypted when read, while the name, username and context are
 * stored as given. Every read goes through GetSnmpCredentialsV3 to map a row. The bulk store path
 * splits its input into updates of names that already exist and inserts of new ones, and runs both
 * through ExecuteNonReaderForCollection with one shared, value-less parameter list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.NTM.Data.DAL.Credentials
{
	internal class SnmpV3CredentialsDAL : DirectDatabaseAccessorBase, ISnmpV3DataAccessor
	{
		public IEnumerable<SnmpCredentialsV3> GetAllStoredCredentials()
		{
			InitValidator();
 
			return
				sqlHelper.ExecuteReader(sql: "SELECT * FROM SnmpV3Credentials ORDER BY CredentialID",
														  convert: reader =>
														  {
														  	// Rows come back ordered by CredentialID, so the
														  	// list keeps that order, and an empty table gives an
														  	// empty list rather than null.
														  	var credentials = new List<SnmpCredentialsV3>();
														  	while (reader.Read())
														  		credentials.Add(GetSnmpCredentialsV3(reader));
														  	return credentials;
														  });
		}
       
		public SnmpCredentialsV3 GetCredentialById(int credentialId)
		{
			InitValidator();

			string query = string.Format("SELECT * FROM SnmpV3Credentials WHERE CredentialID = {0}", credentialId);

			return
				sqlHelper.ExecuteReader<SnmpCredentialsV3>(null, query, reader =>
				{
					SnmpCredentialsV3 credentials = null;
					// Only the first row is mapped and the break stops reading, so with no
					// matching row the method returns null.
					while (reader.Read())
					{
							credentials = GetSnmpCredentialsV3(reader);
							break;
					}
					return credentials;
				});
		}

		private SnmpCredentialsV3 GetSnmpCredentialsV3(DbDataReader reader)
		{
			SNMPv3PrivacyType privacyType;
		    // The stored method is decrypted and then parsed with case sensitivity; text that
		    // matches no member name or number falls back to the enum's default member instead of
		    // throwing.
		    if (!Enum.TryParse(EncryptionDecryption.Decrypt_String_AES(reader.GetValue<string>("SNMPV3PrivMethod", String.Empty)), false, out privacyType))
			    privacyType = default(SNMPv3PrivacyType);


            SNMPv3AuthType authType;
            if (!Enum.TryParse(EncryptionDecryption.Decrypt_String_AES(reader.GetValue<string>("SNMPV3AuthMethod", String.Empty)), false, out authType))
                authType = default(SNMPv3AuthType);

			// The decrypted keys go into the Password properties, and the KeyIsPwd flags are
			// copied as stored.
			return new SnmpCredentialsV3
				       {
				       	ID = Convert.ToInt32(reader.GetValue<long>("CredentialID", Int64.MinValue)),
				       	Name = reader.GetValue<string>("CredentialName", String.Empty),
				       	UserName = reader.GetValue<string>("SNMPV3Username", String.Empty),
				       	Context = reader.GetValue<string>("SNMPV3Context", String.Empty),
				       	PrivacyType = privacyType,
				       	PrivacyPassword = EncryptionDecryption.Decrypt_String_AES(reader.GetValue<string>("SNMPV3PrivKey", String.Empty)),
				       	PrivacyKeyIsPassword = reader.GetValue<bool>("SNKFM4ExdyPmdOuQwn", false),
				       	AuthenticationType = authType,
				       	AuthenticationPassword = EncryptionDecryption.Decrypt_String_AES(reader.GetValue<string>("SNMPV3AuthKey", String.Empty)),
				       	AuthenticationKeyIsPassword = reader.GetValue<bool>("SNKWF9FksqDvgKgCms", false)
				       };
		}

		public void UpdateById(SnmpCredentialsV3 credentials)
		{
			// ID is nullable and is the only row selector here, so an unsaved credential is
			// rejected before any SQL runs.
			if (!credentials.ID.HasValue)
			{
				throw new InvalidOperationException("can't update id is null");
			}

			// The enum values are written with ToString(), which for a defined member gives its
			// name, the same text GetSnmpCredentialsV3 parses back after decrypting.
			var sqlParameters = new DbParameter[] 
			{
				this.provider.ProvideDbParameter("credentialName", DbType.String, credentials.Name),
				this.provider.ProvideDbParameter("username", DbType.String, credentials.UserName),
				this.provider.ProvideDbParameter("context", DbType.String, credentials.Context),

				this.provider.ProvideDbParameter("privMethod", DbType.String, EncryptionDecryption.Encrypt_String_AES(credentials.PrivacyType.ToString())),
				this.provider.ProvideDbParameter("privKey", DbType.String, EncryptionDecryption.Encrypt_String_AES(credentials.PrivacyPassword)),
				this.provider.ProvideDbParameter("privKeyIsPwd", DbType.Boolean, credentials.PrivacyKeyIsPassword),

				this.provider.ProvideDbParameter("authMethod", DbType.String, EncryptionDecryption.Encrypt_String_AES(credentials.AuthenticationType.ToString())),
				this.provider.ProvideDbParameter("authKey", DbType.String, EncryptionDecryption.Encrypt_String_AES(credentials.AuthenticationPassword)),
				this.provider.ProvideDbParameter("authKeyIsPwd", DbType.Boolean, credentials.AuthenticationKeyIsPassword),
				this.provider.ProvideDbParameter("id", DbType.Int32, credentials.ID.Value)
			};

			// This statement matches on CredentialID, so unlike the bulk update in
			// StoreSnmpV3Credentials it can also rename a credential.
			const string query = @"UPDATE SnmpV3Credentials
                    SET
                        [SNMPV3Username] = @username,
                        [SNMPV3Context] = @context,
                        [SNMPV3PrivMethod] = @privMethod,
                        [SNMPV3PrivKey] = @privKey,
                        [SNMPV3PrivKeyIsPwd] = @privKeyIsPwd,
                        [SNMPV3AuthMethod] = @authMethod,
                        [SNMPV3AuthKey] = @authKey,
                        [SNMPV3AuthKeyIsPwd] =  @authKeyIsPwd,
                        [CredentialName] = @credentialName
                    WHERE CredentialID = @id";
			var result = this.sqlHelper.ExecuteNonQuery(transaction: null,
												  sql: query,
												  commandParameters: sqlParameters
												  );

			// Exactly one row is expected. If no row has this ID the count is 0 and a
			// DataException is raised, but only after the statement has already run.
			if (result != 1)
			{
				throw new DataException(string.Format("Update snmpv3 affected {0} rows", result));
			}
		}

		public SnmpCredentialsV3 GetCredentialByName(string credentialName)
		{

			InitValidator();

			var sqlParameters = new DbParameter[] { 
				 provider.ProvideDbParameter("@credentialName", DbType.String, credentialName)
			};

			// Returns the first row whose name matches or null when none does; how the names are
			// compared is left to the database.
			return sqlHelper.ExecuteReader(null, "SELECT * FROM SnmpV3Credentials WHERE [CredentialName] = @credentialName", reader =>
			{
				SnmpCredentialsV3 credentials = null;
				while (reader.Read())
				{
					credentials = GetSnmpCredentialsV3(reader);
					break;
				}
				return credentials;
			}, sqlParameters);
		}

		/// <summary>
		/// Input names are joined to stored names after ToUpper, so "Lab" and "LAB" count as the
		/// same credential; a passed-in item appears once in the match list for each stored row it
		/// matches. Except then drops the matched items using the default equality of
		/// SnmpCredentialsV3 and also collapses duplicates within the input.
		/// </summary>
		public int StoreSnmpV3Credentials(List<SnmpCredentialsV3> credentials)
		{
			InitValidator();

            //Passed in credentials whose names already exist in the database
			var existsInDbCredentials = GetAllStoredCredentials()
				.Join(credentials.ToList(),
				sc => sc.Name.ToUpper(),
				c => c.Name.ToUpper(),
				(sc, c) => c)
				.ToList();

            //Except credentials that already exists from passed in credentials
			var notExistsCredentials = credentials
				.Except(existsInDbCredentials)
				.ToList();

			// These parameters carry no values; each item's values come from the ArrayList built
			// in ExecuteNonReaderForCollection, whose order matches this list, so the two must
			// change together.
			var sqlParameters = new List<DbParameter>
									{
										this.provider.ProvideDbParameter("credentialName", DbType.String),
										this.provider.ProvideDbParameter("username", DbType.String),
										this.provider.ProvideDbParameter("context", DbType.String),

										this.provider.ProvideDbParameter("privMethod", DbType.String),
										this.provider.ProvideDbParameter("privKey", DbType.String),
										this.provider.ProvideDbParameter("privKeyIsPwd", DbType.Boolean),

										this.provider.ProvideDbParameter("authMethod", DbType.String),
										this.provider.ProvideDbParameter("authKey", DbType.String),
										this.provider.ProvideDbParameter("authKeyIsPwd", DbType.Boolean)
									};

			// The return value is the sum of the affected-row counts reported for the update and
			// insert batches.
			int result = 0;
			if (existsInDbCredentials.Count > 0)
			{
				// Existing rows are matched on CredentialName, so the name itself is never changed
				// by this path.
				const string updateQuery = @"UPDATE SnmpV3Credentials
                    SET
                        [SNMPV3Username] = @username,
                        [SNMPV3Context] = @context,
                        [SNMPV3PrivMethod] = @privMethod,
                        [SNMPV3PrivKey] = @privKey,
                        [SNMPV3PrivKeyIsPwd] = @privKeyIsPwd,
                        [SNMPV3AuthMethod] = @authMethod,
                        [SNMPV3AuthKey] = @authKey,
                        [SNMPV3AuthKeyIsPwd] =  @authKeyIsPwd
                    WHERE CredentialName = @credentialName";

				result += ExecuteNonReaderForCollection(updateQuery, existsInDbCredentials, sqlParameters);
			}

			if (notExistsCredentials.Count > 0)
			{
				const string insertQuery = @"INSERT INTO SnmpV3Credentials
                    ([CredentialName], [SNMPV3Username], [SNMPV3Context],
                    [SNMPV3PrivMethod], [SNMPV3PrivKey], [SNMPV3PrivKeyIsPwd],
                    [SNMPV3AuthMethod], [SNMPV3AuthKey], [SNMPV3AuthKeyIsPwd])
                VALUES
                    (@credentialName, @username, @context,
                    @privMethod, @privKey, @privKeyIsPwd,
                    @authMethod, @authKey, @authKeyIsPwd)";

				// CredentialID is not among the inserted columns, so the new rows' IDs are set by
				// the database.
				result += ExecuteNonReaderForCollection(insertQuery, notExistsCredentials, sqlParameters);
			}

			return result;
		}

		public int DeleteCredentialById(int credentialId)
		{

			InitValidator();

			string query = string.Format("DELETE FROM SnmpV3Credentials WHERE CredentialID = {0}", credentialId);

			// Returns the number of rows deleted, which is 0 when no row has the ID.
			return sqlHelper.ExecuteNonQuery(query);
		}

		public int ClearCredentials()
		{

			InitValidator();

			// Deletes every stored SNMPv3 credential and returns how many rows were removed.
			return sqlHelper.ExecuteNonQuery("DELETE FROM SnmpV3Credentials");
		}

		private int ExecuteNonReaderForCollection(string query, IEnumerable<SnmpCredentialsV3> collection, List<DbParameter> sqlParameters)
		{
			// Each credential becomes an ArrayList in the same order as the caller's parameters:
			// name, username, context, privacy method, privacy key, privacy flag, authentication
			// method, authentication key, authentication flag. Null text fields and null
			// encryption results are replaced with empty strings. The method names come from
			// Enum.GetName.
			var variables = collection
				   .Select(credential => new ArrayList
											 {
												credential.Name ?? string.Empty,
												credential.UserName ?? string.Empty,
												credential.Context ?? string.Empty,
												EncryptionDecryption.Encrypt_String_AES(Enum.GetName(typeof(SNMPv3PrivacyType), credential.PrivacyType)),
												EncryptionDecryption.Encrypt_String_AES(credential.PrivacyPassword) ?? string.Empty,
												credential.PrivacyKeyIsPassword,
												EncryptionDecryption.Encrypt_String_AES(Enum.GetName(typeof(SNMPv3AuthType), credential.AuthenticationType)),
												EncryptionDecryption.Encrypt_String_AES(credential.AuthenticationPassword) ?? string.Empty,
												credential.AuthenticationKeyIsPassword
											 })
				   .ToList();

			// One query and one parameter list are passed with all the value lists, and the
			// helper's total row count is returned to StoreSnmpV3Credentials.
			return sqlHelper.ExecuteNonQuery(transaction: null, sql: query, commandParameters: sqlParameters, variables: variables);

		}
	}
}
