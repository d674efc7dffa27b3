/*
 * Reads and writes rows of the UsernamePasswordCredentails table as UsernameCredentials objects,
 * decrypting passwords with AES when reading and encrypting them when writing.
 * StoreUsernameCredentials works as an upsert. It loads every stored row and treats each incoming
 * credential whose name and VIM flag already exist as an update and the rest as inserts. It then
 * runs each batch through ExecuteNonReaderForCollection, which pairs one shared parameter list
 * with one value row per credential. Most public methods call InitValidator before touching the
 * database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.NTM.Data.Credentials;

namespace ValteMex.NTM.Data.DAL.Credentials
{
    internal class UsernameCredentialsDAL : DirectDatabaseAccessorBase, IUsernamePasswordDataAccessor
    {
        /// <summary>
        /// Only the first returned row is read, and the result's ID is the argument rather than a
        /// column value. If no row matches, Rows[0] throws.
        /// </summary>
        public UsernameCredentials GetCredentialsById(int credentialID)
        {
            InitValidator();
            string sqlText = String.Format("SELECT UserName, Password, CredentialName, IsVIMCredentials FROM UsernamePasswordCredentails Where ID = {0}", credentialID);

            DataTable table = sqlHelper.ExecuteDataTable(sqlText);

            return new UsernameCredentials()
            {
                ID = credentialID,
                Username = (string)table.Rows[0]["UserName"],
                Password = EncryptionDecryption.Decrypt_String_AES((string)table.Rows[0]["Password"]),
                Name = (string)table.Rows[0]["CredentialName"],
                IsVimCredential = (bool)(table.Rows[0]["IsVIMCredentials"])
            };
        }

        /// <summary>
        /// The name is bound as a parameter and the flag is written as a literal 1 or 0. The reader
        /// loop stops after the first row, so several matches return only the first and no match
        /// returns null.
        /// </summary>
        public UsernameCredentials GetCredentialByName(string credentialName, bool isVim)
        {
            InitValidator();
            string sqlText = string.Format("SELECT * FROM UsernamePasswordCredentails WHERE CredentialName = @CredentialName AND IsVimCredentials = {0}",
                isVim ? 1 : 0);

            DbParameter[] parameters = new DbParameter[]
                                           {
                                               provider.ProvideDbParameter("@CredentialName", DbType.String,
                                                                           credentialName)
                                           };

            return sqlHelper.ExecuteReader<UsernameCredentials>(null, sqlText, reader =>
            {
                UsernameCredentials cred = null;
                while (reader.Read())
                {
                    cred = new UsernameCredentials()
                    {
                        ID = Convert.ToInt32(SqlHelper.GetValue(reader, "Id", long.MinValue)),
                        Name = SqlHelper.GetValue(reader, "CredentialName", string.Empty),
                        Username = SqlHelper.GetValue(reader, "UserName", string.Empty),
                        Password = EncryptionDecryption.Decrypt_String_AES(SqlHelper.GetValue(reader, "Password", string.Empty)),
                        IsVimCredential = SqlHelper.GetValue(reader, "IsVIMCredentials", false)
                    };

                    break;
                }

                return cred;
            }, parameters);
        }

        /// <summary>
        /// Returns the sum of the affected-row counts reported for the insert and update batches.
        /// Null or empty input returns 0 without querying the table.
        /// </summary>
        public int StoreUsernameCredentials(List<UsernameCredentials> credentials)
        {
            InitValidator();
            if (credentials == null || !credentials.Any())
            {
                return 0;
            }

            // VIM rows are included so that incoming VIM credentials can be matched against stored
            // VIM rows.
            var oldCredentials = GetAllStoredCredentials(true);
            
            List<UsernameCredentials> updateCredentials = GetUpdateList(oldCredentials, credentials).ToList();
            // updateCredentials holds the same objects taken from credentials, so Except with
            // default equality leaves exactly the rest. Except also drops repeated elements, so an
            // object listed twice is inserted once.
            List<UsernameCredentials> insertCredentials = credentials.Except(updateCredentials).ToList();

            // The parameter order must match the value order built in
            // ExecuteNonReaderForCollection: name, username, password, VIM flag.
            var parameters = new List<DbParameter>
                                 {
                                     provider.ProvideDbParameter("CredentialName", DbType.String),
                                     provider.ProvideDbParameter("UserName", DbType.String),
                                     provider.ProvideDbParameter("Password", DbType.String),
                                     provider.ProvideDbParameter("IsVIMCredentials", DbType.Boolean)
                                 };

            int result = 0;

            if (insertCredentials.Count > 0)
            {
                result += ExecuteNonReaderForCollection(@"INSERT INTO UsernamePasswordCredentails 
                    (CredentialName, UserName, Password, IsVIMCredentials)
                VALUES
                    (@CredentialName, @UserName, @Password, @IsVIMCredentials)",
                    insertCredentials, parameters);
            }

            if (updateCredentials.Count > 0)
            {
                // The WHERE clause matches on name and VIM flag, so a stored VIM and non-VIM pair
                // sharing one name are updated separately.
                result += ExecuteNonReaderForCollection(@"UPDATE UsernamePasswordCredentails
                    SET
                        [UserName] =  @UserName,
                        [Password] = @Password,
                        [IsVIMCredentials] = @IsVIMCredentials
                    WHERE CredentialName = @CredentialName AND IsVIMCredentials = @IsVIMCredentials",
                                                    updateCredentials, parameters);
            }

            return result;
        }

        /// <summary>
        /// Overwrites every stored column of the row with this ID, including the name. Zero or
        /// several affected rows raise DataException, but only after the statement has already run.
        /// </summary>
        public void UpdateById(UsernameCredentials credential)
        {
            if (credential.ID == null)
            {
                throw new InvalidOperationException("Can't udate. ID is null");
            }

            DbParameter[] parameters = new DbParameter[]
                                           {
                                               provider.ProvideDbParameter("CredentialName", DbType.String,
                                                                           credential.Name),
                                               provider.ProvideDbParameter("UserName", DbType.String,
                                                                           credential.Username),
                                               provider.ProvideDbParameter("Password", DbType.String,
                                                                           EncryptionDecryption.Encrypt_String_AES(credential.Password)),
                                               provider.ProvideDbParameter("IsVIMCredentials", DbType.Boolean,
                                                                           credential.IsVimCredential),
                                               provider.ProvideDbParameter("id", DbType.Int32,
                                                                           credential.ID.Value)
                                           };

            int updRes = sqlHelper.ExecuteNonQuery(null, @"UPDATE UsernamePasswordCredentails
                    SET
                        [CredentialName] = @CredentialName,
                        [UserName] =  @UserName,
                        [Password] = @Password,
                        [IsVIMCredentials] = @IsVIMCredentials
                    WHERE ID = @id",
                                                      parameters);

            if (updRes != 1)
            {
                throw new DataException(string.Format("Update by Id affected {0} rows", updRes));
            }
        }

        public IEnumerable<UsernameCredentials> GetAllStoredCredentials(bool includeVim)
        {
            InitValidator();
            // When includeVim is true all rows are returned; when false only non-VIM rows are.
            // Both queries order by Id.
            string sqlText = includeVim ? "SELECT * FROM UsernamePasswordCredentails ORDER BY Id" : "SELECT * FROM UsernamePasswordCredentails WHERE IsVimCredentials = 0 ORDER BY Id";

            // ToList runs the query and builds every object at once, so enumerating the result
            // does not query the database again.
            return sqlHelper.ExecuteDataTable(sqlText).Rows.Cast<DataRow>().Select(dataRow => new UsernameCredentials()
            {
                ID = Convert.ToInt32(dataRow["ID"]),
                Username = (string)dataRow["UserName"],
                Password = EncryptionDecryption.Decrypt_String_AES((string)dataRow["Password"]),
                Name = (string)dataRow["CredentialName"],
                IsVimCredential = (bool)dataRow["IsVimCredentials"]
            }).ToList();
        }        

        public IEnumerable<UsernameCredentials> GetAllStoredVimCredentials()
        {
            InitValidator();
            // Returns only VIM rows, ordered by Id.
            string sqlText = "SELECT * FROM UsernamePasswordCredentails WHERE IsVimCredentials = 1  ORDER BY Id";

            return sqlHelper.ExecuteDataTable(sqlText).Rows.Cast<DataRow>().Select(dataRow => new UsernameCredentials()
            {
                ID = (int)dataRow["ID"],
                Username = (string)dataRow["UserName"],
                Password = EncryptionDecryption.Decrypt_String_AES((string)dataRow["Password"]),
                Name = (string)dataRow["CredentialName"],
                IsVimCredential = (bool)dataRow["IsVimCredentials"]
            }).ToList();
        }

        /// <summary>
        /// The affected-row count is not checked, so deleting an ID that is not stored raises
        /// nothing here.
        /// </summary>
        public void DeleteCredential(int id)
        {
            InitValidator();
            string sqlText = string.Format("DELETE FROM UsernamePasswordCredentails WHERE ID = {0}", id);
            sqlHelper.ExecuteNonQuery(sqlText);
        }

        public void ClearCredentials()
        {
            InitValidator();
            // Removes every row, VIM and non-VIM alike.
            string sqlText = "DELETE FROM UsernamePasswordCredentails";
            sqlHelper.ExecuteNonQuery(sqlText);
        }

        /// <summary>
        /// Builds one value row per credential in the order of sqlParameters and passes the
        /// statement with all rows to sqlHelper in a single call. That call's return value becomes
        /// this batch's count. A null name, username or encryption result is sent as an empty
        /// string.
        /// </summary>
        private int ExecuteNonReaderForCollection(string query, IEnumerable<UsernameCredentials> collection, List<DbParameter> sqlParameters)
        {
            List<ArrayList> parameterValues = collection.Select(credential => new ArrayList()
            {
                credential.Name ?? string.Empty,
                credential.Username ?? string.Empty,
                EncryptionDecryption.Encrypt_String_AES(credential.Password) ?? string.Empty,
                credential.IsVimCredential
            }).ToList();

            return sqlHelper.ExecuteNonQuery(null, query, sqlParameters, parameterValues);
        }

        /// <summary>
        /// A credential goes to the update list when some stored row has the same name and the same
        /// VIM flag. For example, stored ("Admin", VIM) with incoming ("Admin", non-VIM) becomes an
        /// insert, not an update. With no stored rows, every credential is inserted.
        /// </summary>
        private IEnumerable<UsernameCredentials> GetUpdateList(IEnumerable<UsernameCredentials> existingCredentials, IEnumerable<UsernameCredentials> credentials)
        {
            var updateList = new List<UsernameCredentials>();
            if (existingCredentials == null || !existingCredentials.Any())
            {
                return updateList;
            }

            updateList.AddRange(credentials.Where(credential => existingCredentials.Any(cred => (cred.Name == credential.Name && credential.IsVimCredential == cred.IsVimCredential))));
            return updateList;
        }    
    }
}
