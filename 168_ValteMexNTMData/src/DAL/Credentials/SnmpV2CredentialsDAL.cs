/*
 * Implements the same SNMPv2 credential accessor over the SnmpV2Credential database table, using
 * the sqlHelper and provider from the base class. Community strings are encrypted with the AES
 * helper before they are written and decrypted after they are read. Every public method except
 * UpdateById calls InitValidator first. StoreSnmpV2Credentials splits its input by a
 * case-insensitive name match against stored rows, updating the matches by name and inserting the
 * rest. Both statements run through ExecuteNonReaderForCollection, which supplies one set of name
 * and community values per credential.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.NTM.Security;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.NTM.Data.DAL.Credentials
{
    internal class SnmpV2CredentialsDAL : DirectDatabaseAccessorBase, ISnmpV2DataAccessor
    {
        /// <summary>
        /// Supplies no ID column, so the row's ID is not taken from the credential.
        /// </summary>
        private const string InsertCredential = "INSERT INTO SnmpV2Credential \r\n                    (CredentialName, Community)\r\n                VALUES\r\n                    (@CredentialName, @Community)";

        /// <summary>
        /// Because the WHERE clause matches CredentialName, the name is set to the value it already
        /// has, and only the community actually changes.
        /// </summary>
        private const string UpdateCredentialByName = "UPDATE SnmpV2Credential\r\n                    SET\r\n                        [CredentialName] = @CredentialName,\r\n                        [Community] = @Community\r\n                    WHERE CredentialName = @CredentialName";

        private const string UpdateCredentialById = "UPDATE SnmpV2Credential\r\n                    SET\r\n                        [CredentialName] = @CredentialName,\r\n                        [Community] = @Community\r\n                    WHERE ID = @id";

        private const string GetCredentialById = "SELECT Community, CredentialName FROM SnmpV2Credential Where ID = {0}";

        /// <summary>
        /// Used by GetAllStoredCredentials, so its results come back in ascending id order.
        /// </summary>
        private const string GetAllCredentiaslIds = "SELECT * FROM SnmpV2Credential ORDER BY Id";

        private const string GetAllSnmpCredentialsQuery = "SELECT * FROM SnmpV2Credential";

        private const string DeleteAllCredentials = "DELETE FROM SnmpV2Credential";

        private const string DeleteCredentialQuery = "DELETE FROM SnmpV2Credential WHERE ID = @id";

        public int StoreSnmpV2Credentials(List<SnmpCredentialsV2> snmpV2)
        {
            this.InitValidator();
            var dbSnmpCredentials = this.GetAllStoredCredentials();
            // An input item goes to the update list when its upper-cased name equals that of any
            // stored row, and Except leaves the rest for insertion. For stored "Public" with input
            // "PUBLIC" and "Lab", "PUBLIC" is updated and "Lab" is inserted.
            var snmpToUpdate = snmpV2.Join(dbSnmpCredentials, snmpCredentialsV2 => snmpCredentialsV2.Name.ToUpper(), cred => cred.Name.ToUpper(), (snmpCredentialsV2, cred) => snmpCredentialsV2).ToList();
            var snmpToAdd = snmpV2.Except(snmpToUpdate).ToList();

            // Placeholders without values; ExecuteNonReaderForCollection fills them per credential
            // in this order, name then community, so the two lists must stay aligned.
            List<DbParameter> sqlParameters = new List<DbParameter>
            {
                provider.ProvideDbParameter("@CredentialName", DbType.String),
                provider.ProvideDbParameter("@Community", DbType.String)
            };

            int rowAffected = 0;
            // Inserts run before updates, and the two returned counts are added together.
            if (snmpToAdd.Count > 0)
            {
                rowAffected += this.ExecuteNonReaderForCollection(InsertCredential, snmpToAdd, sqlParameters);
            }

            if (snmpToUpdate.Count > 0)
            {
                rowAffected += this.ExecuteNonReaderForCollection(UpdateCredentialByName, snmpToUpdate, sqlParameters);
            }

            return rowAffected;
        }

        public SnmpCredentialsV2 GetCredentialsById(int id)
        {
            this.InitValidator();

            string query = String.Format(GetCredentialById, id);
            // An unknown id leaves the table empty, and Rows[0] then throws
            // IndexOutOfRangeException.
            DataTable dataTable = this.sqlHelper.ExecuteDataTable(query);

            return new SnmpCredentialsV2()
            {
                Community = EncryptionDecryption.Decrypt_String_AES((string)dataTable.Rows[0]["Community"]),
                Name = (string)dataTable.Rows[0]["CredentialName"],
                ID = id
            };
        }

        public void UpdateById(SnmpCredentialsV2 credentials)
        {
            if (!credentials.ID.HasValue)
            {
                throw new InvalidOperationException("Can't update. Id is null.");
            }

            var sqlParameters = new List<DbParameter>
            {
                provider.ProvideDbParameter("@CredentialName", DbType.String, credentials.Name),
                provider.ProvideDbParameter("@Community", DbType.String, EncryptionDecryption.Encrypt_String_AES(credentials.Community)),
                provider.ProvideDbParameter("@id", DbType.Int32, credentials.ID.Value)
            };

            // The community is encrypted before binding, matching how StoreSnmpV2Credentials
            // writes it.
            var rowAffected = this.sqlHelper.ExecuteNonQuery(null, UpdateCredentialById, sqlParameters.ToArray());

            // Exactly one row must change; an unknown id gives 0, and any count other than 1
            // throws a DataException that reports it.
            if (rowAffected != 1)
            {
                throw new DataException(string.Format("Update SNMPv2 affected {0} rows", rowAffected));
            }
        }

        public List<SnmpCredentialsV2> GetAllStoredCredentials()
        {
            this.InitValidator();

            return this.sqlHelper.ExecuteDataTable(GetAllCredentiaslIds)
                    .Rows.Cast<DataRow>()
                    .Select(dataRow => new SnmpCredentialsV2
                    {
                        Community = EncryptionDecryption.Decrypt_String_AES((string)dataRow["Community"]),
                        Name = (string)dataRow["CredentialName"],
                        ID = Convert.ToInt16(dataRow["ID"])
                    })
                    .ToList();
        }

        public List<SnmpCredentialsV2> GetAllStoredCredentialsByCommunity(List<string> communities)
        {
            this.InitValidator();
            var query = new StringBuilder();
            query.Append(GetAllSnmpCredentialsQuery);
            // Reads every row and filters in memory. Communities are decrypted in place in the
            // DataTable first, so the filter compares plaintext values, and an empty list still
            // reads the table and returns nothing.
            var dataTable = this.sqlHelper.ExecuteDataTable(query.ToString());

            foreach (DataRow dataRow in dataTable.Rows)
            {
                dataRow["Community"] = EncryptionDecryption.Decrypt_String_AES((string)dataRow["Community"]);
            }

            return dataTable.Rows.Cast<DataRow>()
                .Where(dataRow => communities.Contains((string)dataRow["Community"]))
                .Select(dataRow => new SnmpCredentialsV2
                {
                    Community = (string)dataRow["Community"],
                    Name = (string)dataRow["CredentialName"],
                    ID = Convert.ToInt16(dataRow["ID"])
                })
                .ToList();
        }

        public void ClearCredentials()
        {
            this.InitValidator();
            // Removes every row in the table, with no filter.
            this.sqlHelper.ExecuteNonQuery(DeleteAllCredentials);
        }

        public void DeleteCredential(int id)
        {
            this.InitValidator();
            var sqlParameters = new[]
            {
                provider.ProvideDbParameter("@id", DbType.Int32, id)
            };
            // The affected-row count is ignored, so an unknown id does nothing and raises no
            // error.
            this.sqlHelper.ExecuteNonQuery(null, SnmpV2CredentialsDAL.DeleteCredentialQuery, sqlParameters);
        }

        private int ExecuteNonReaderForCollection(string query, IEnumerable<SnmpCredentialsV2> collection, List<DbParameter> sqlParameters)
        {
            // Each credential becomes a two-item value list, name then encrypted community, with a
            // null name replaced by an empty string; the positions follow the order of
            // sqlParameters.
            var listParameterValues = collection.Select(credential => new ArrayList
            {
                credential.Name ?? string.Empty,
                EncryptionDecryption.Encrypt_String_AES(credential.Community) ?? string.Empty
            }).ToList();

            // Its return value is what StoreSnmpV2Credentials adds to its affected-row total.
            return this.sqlHelper.ExecuteNonQuery(null, query, sqlParameters, listParameterValues);
        }
    }
}
