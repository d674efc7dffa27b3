/*
 * Stores discovered node data in one SQLite table keyed by NodeID, and the table gains columns as
 * needed: when a stored field name has no matching column, a nullable column is added with ALTER
 * TABLE. Initialize creates the table with only NodeID if it is missing. StoreNodeData then either
 * inserts a row for a new node or, for an existing node, fills only the properties that are still
 * null. GenerateDBParameter turns values into parameters, with special handling for roles, primary
 * role and IP address. ReadNode reverses this, mapping columns onto DiscoveredNodeEntry either by
 * special case or by reflection on the property name.
 */
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace ValteMex.NTM.Data.DAL.Discovery
{
    /// <summary>
    /// DAL for accessing data of discovered nodes via the sqlite DB
    /// </summary> 
    public class DiscoveredNodesOriginalDataDAL : DirectDatabaseAccessorBase, IDiscoveredNodesOriginalDataAccessor
    {
        /// <summary>
        /// {0} receives the bracketed column list and {1} the matching @-parameter names. Both are
        /// built with a trailing ", " that is trimmed before formatting.
        /// </summary>
        private const string InsertCommandTemplate = "INSERT INTO [DiscoveredNodesOriginalData] ({0}) Values ({1})";

        private const string UpdateCommandTemplate = "UPDATE [DiscoveredNodesOriginalData] SET {0} WHERE NodeID = @NodeID";

        public override void Initialize(Storages.StoreBase storeBase)
        {
            base.Initialize(storeBase);
            // The table must exist before any read or write, because every other query here names
            // it directly.
            CheckTableExisting();
        }


        /// <summary>
        /// Each tuple is (name, .NET type, value), and the name is used as the column name, the
        /// parameter name and the reflected property name. An empty list does nothing. For an
        /// existing node, a field is skipped when the entry's matching property already holds a
        /// non-null value, so stored values are never overwritten.
        /// </summary>
        public void StoreNodeData(int nodeId, List<Tuple<string, Type, object>> fields)
        {
            if (fields == null)
                throw new ArgumentNullException(nameof(fields));
            if (fields.Count == 0)
                return;

            InitValidator();

            // Missing columns are added before the statement is built; otherwise the INSERT or
            // UPDATE would name columns that do not exist.
            AddNewDBFields(fields);

            StringBuilder fieldsNames = new StringBuilder();
            StringBuilder values = new StringBuilder();
            List<Tuple<DbParameter, object>> pms = new List<Tuple<DbParameter, object>>();

            // A row lookup decides between insert and update. The returned entry also provides the
            // current values used to skip fields that are already filled.
            DiscoveredNodeEntry existingNode = this.GetNodeDataById(nodeId);
            bool isNew = existingNode == null;

            if (isNew)
            {
                fieldsNames.Append("[NodeID], ");
                values.Append("@NodeID, ");
            }

            // NodeID is always the first parameter, so a list holding only this one parameter
            // means there is nothing to write.
            pms.Add(this.GenerateDBParameter(new Tuple<string, Type, object>("NodeID", typeof(int), nodeId)));

            foreach (Tuple<string, Type, object> field in fields)
            {
                if (!isNew)
                {
                    // GetProperty uses the exact, case-sensitive field name. A field with no
                    // matching property is always written, even if its column already holds a
                    // value.
                    PropertyInfo propertyInfo =
                        existingNode.GetType().GetProperty(field.Item1);
                    if (propertyInfo != null)
                        if (propertyInfo.GetValue(existingNode, null) != null)
                            continue;
                }

                Tuple<DbParameter, object> pm = GenerateDBParameter(field);

                // A null result means the type is unsupported, so the field is skipped. Its column
                // has still been added by AddNewDBFields.
                if (pm == null)
                    continue;

                if (isNew)
                {
                    fieldsNames.AppendFormat("[{0}], ", field.Item1);
                    values.AppendFormat("@{0}, ", field.Item1);
                }
                else
                    fieldsNames.AppendFormat("[{0}] = @{0}, ", field.Item1);

                pms.Add(pm);
            }

            // This happens when every field was skipped, for example when an existing node already
            // has all the given properties set.
            if (pms.Count == 1)
                return;

            // Remove(Length - 2, 2) strips the trailing separator. For example, "[NodeID], [Name],
            // " becomes "[NodeID], [Name]".
            string insertCommandText = isNew
                ? string.Format(InsertCommandTemplate, fieldsNames.Remove(fieldsNames.Length - 2, 2),
                    values.Remove(values.Length - 2, 2))
                : string.Format(UpdateCommandTemplate, fieldsNames.Remove(fieldsNames.Length - 2, 2));

            // Parameters and their values are passed as separate lists in the same order, with the
            // values forming a single ArrayList row.
            sqlHelper.ExecuteNonQuery(null, insertCommandText, pms.Select(p => p.Item1).ToList(),
                new List<ArrayList> { new ArrayList(pms.Select(p => p.Item2).ToList()) });
        }

        /// <summary>
        /// Returns null when no row matches. The loop keeps the last row read, but the primary key
        /// allows at most one.
        /// </summary>
        public DiscoveredNodeEntry GetNodeDataById(int id)
        {
            InitValidator();

            DbParameter[] pms = new[]
            {
                provider.ProvideDbParameter("@NodeID", DbType.Int32, id),
            };

            return sqlHelper.ExecuteReader<DiscoveredNodeEntry>(null,
                "SELECT * FROM [DiscoveredNodesOriginalData] WHERE NodeID = @NodeID", reader =>
                {
                    DiscoveredNodeEntry result = null;
                    while (reader.Read())
                    {
                        result = ReadNode(reader);
                    }

                    return result;
                }, pms);
        }

        /// <summary>
        /// Returns an empty list when the table has no rows.
        /// </summary>
        public List<DiscoveredNodeEntry> GetAllNodes()
        {
            InitValidator();

            return sqlHelper.ExecuteReader<List<DiscoveredNodeEntry>>(null,
                "SELECT * FROM [DiscoveredNodesOriginalData]",
                reader =>
                {
                    List<DiscoveredNodeEntry> results = new List<DiscoveredNodeEntry>();

                    while (reader.Read())
                    {
                        results.Add(ReadNode(reader));
                    }

                    return results;
                });
        }

        /// <summary>
        /// Deletes every row but keeps the table and any columns added to it.
        /// </summary>
        public void ClearData()
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery(
                "DELETE FROM [DiscoveredNodesOriginalData]");
        }

        public void RemoveNodeDataById(int nodeId)
        {
            InitValidator();

            sqlHelper.ExecuteNonQuery(null,
                "DELETE FROM [DiscoveredNodesOriginalData] WHERE NodeID = @nodeID",
                new[] { provider.ProvideDbParameter("nodeID", DbType.Int32, nodeId) });
        }

        /// <summary>
        /// Check table on existing and create it if does not exists
        /// </summary>
        private void CheckTableExisting()
        {
            InitValidator();
            // sqlite_master lists schema objects; a count of zero means the table has not been
            // created yet.
            if (Convert.ToInt16(sqlHelper.ExecuteScalar(@"SELECT COUNT(*) AS Records
                                                       FROM sqlite_master
                                                       WHERE Type='table' and  tbl_name = 'DiscoveredNodesOriginalData';")) == 0)
            {
                // Only the key column is created here; all other columns are added later by
                // AddNewDBFields.
                sqlHelper.ExecuteNonQuery(@"CREATE TABLE DiscoveredNodesOriginalData( 
                                                    NodeID int NOT NULL,
                                                    CONSTRAINT PK_DiscoveredNodesOriginalData PRIMARY KEY(NodeID)
                                                  );");
            }
        }

        /// <summary>
        /// Gets column description
        /// </summary>       
        private IEnumerable<string> GetExistingDBFieldsById()
        {
            InitValidator();

            return sqlHelper.ExecuteReader<List<string>>(null, "PRAGMA table_info('DiscoveredNodesOriginalData')", reader =>
            {
                List<string> columns = new List<string>();
                while (reader.Read())
                {
                    columns.Add(reader.GetString(1));
                }

                return columns;
            });

        }

        /// <summary>
        /// Existing columns are matched case-insensitively. Each unmatched field becomes a nullable
        /// column typed by GetDBType, and all ALTER statements run together through
        /// ExecuteNonQueryTransaction.
        /// </summary>
        private void AddNewDBFields(ICollection<Tuple<string, Type, object>> nodeFields)
        {
            if (nodeFields == null)
                throw new ArgumentNullException(nameof(nodeFields));
            if (nodeFields.Count == 0)
                return;

            InitValidator();

            List<string> dbCommands = new List<string>();
            IEnumerable<string> tableFields = this.GetExistingDBFieldsById();

            foreach (var newDBField in
                     nodeFields.Where(f => !tableFields.Any(tf => tf.Equals(f.Item1, StringComparison.OrdinalIgnoreCase))))
                dbCommands.Add(string.Format("ALTER TABLE DiscoveredNodesOriginalData add [{0}] {1} NULL; ",
                    newDBField.Item1,
                    GetDBType(newDBField.Item2)));

            if (dbCommands.Count > 0)
                sqlHelper.ExecuteNonQueryTransaction(dbCommands);
        }

        /// <summary>
        /// Returns the parameter paired with the value to bind. Supported .NET types pass through
        /// with their mapped DbType. Roles, PrimaryRole and IPAddress are converted to storable
        /// forms, and any other unsupported type returns null.
        /// </summary>
        private Tuple<DbParameter, object> GenerateDBParameter(Tuple<string, Type, object> field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));

            DbParameter pm;
            object value;

            if (!DBTypeConvertor.IsSupportedNETType(field.Item2))
            {
                if (field.Item1.Equals("Roles", StringComparison.OrdinalIgnoreCase))
                {
                    pm = provider.ProvideDbParameter(field.Item1, DbType.String);

                    StringBuilder sb = new StringBuilder();
                    // Parsing the enum's name back yields its numeric value. Roles with values 1
                    // and 3 therefore produce "1,3," and the trailing comma is then removed.
                    foreach (NodeRole nodeRole in field.Item3 as IEnumerable<NodeRole>)
                        sb.AppendFormat("{0},",(int)Enum.Parse(typeof(NodeRole), nodeRole.ToString()));
                    // An empty role list leaves the builder empty, so it is stored as null.
                    value = sb.Length > 0 ? sb.Remove(sb.Length - 1, 1).ToString() : DBNull.Value;
                }
                else if (field.Item1.Equals("PrimaryRole", StringComparison.OrdinalIgnoreCase))
                {
                    pm = provider.ProvideDbParameter(field.Item1, DbType.Int32);
                    // The primary role is stored as its integer value, and ReadNode casts it back
                    // to NodeRole.
                    value =(int) field.Item3;
                }
                else if (field.Item1.Equals("IPAddress", StringComparison.OrdinalIgnoreCase))
                {
                    pm = provider.ProvideDbParameter(field.Item1, DbType.String);
                    // The address is stored as text so that ReadNode can rebuild it with
                    // IPAddress.Parse.
                    value = field.Item3.ToString();
                }
                else
                    return null;
            }
            else
            {
                pm = provider.ProvideDbParameter(field.Item1, DBTypeConvertor.ToDbType(field.Item2));
                value = field.Item3;
            }


            return new Tuple<DbParameter, object>(pm, value);
        }

        /// <summary>
        /// Null columns are skipped, so their properties keep the defaults of a new entry. The
        /// special columns reverse GenerateDBParameter: the Roles text is split on commas into
        /// integers, PrimaryRole is parsed as an integer, and IPAddress is parsed back into an
        /// address. The DisplayName column fills CustomName.
        /// </summary>
        private DiscoveredNodeEntry ReadNode(DbDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            DiscoveredNodeEntry entry = new DiscoveredNodeEntry();
            Type entryType = entry.GetType();

            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i))
                    continue;

                string fieldName = reader.GetName(i);

                if (fieldName.Equals("Roles", StringComparison.OrdinalIgnoreCase))
                    entry.Roles = reader.GetString(i).Split(',').Select(r => (NodeRole)int.Parse(r)).ToList();
                else if (fieldName.Equals("PrimaryRole", StringComparison.OrdinalIgnoreCase))
                    entry.PrimaryRole = (NodeRole)int.Parse(reader.GetString(i));
                else if (fieldName.Equals("IPAddress", StringComparison.OrdinalIgnoreCase))
                    entry.IPAddress = IPAddress.Parse(reader.GetString(i));
                else if (fieldName.Equals("DisplayName", StringComparison.OrdinalIgnoreCase))
                    entry.CustomName = reader.GetString(i);
                else
                {
                    // Columns with no matching property are ignored. SetValue assigns the raw
                    // reader value, so the property type must accept the type the provider
                    // returns.
                    PropertyInfo propertyInfo = entryType.GetProperty(fieldName);
                    if (propertyInfo != null)
                        propertyInfo.SetValue(entry, reader.GetValue(i), null);
                }
            }

            return entry;
        }

        /// <summary>
        /// Maps .NET types to the column type names used in ALTER TABLE. Any other type, including
        /// string, becomes nvarchar(500).
        /// </summary>
        private string GetDBType(Type type)
        {
            if (type == typeof(bool))
                return "bit";
            if (type == typeof(byte))
                return "tinyint";
            if (type == typeof(byte[]))
                return "image";
            if (type == typeof(DateTime))
                return "datetime";
            if (type == typeof(Decimal))
                return "decimal(18, 0)";
            if (type == typeof(double))
                return "float";
            if (type == typeof(Guid))
                return "uniqueidentifier";
            if (type == typeof(short))
                return "smallint";
            if (type == typeof(int))
                return "int";
            if (type == typeof(long))
                return "bigint";
            else
                return "nvarchar(500)";
        }
    }

    /// <summary>
    /// Holds a name, a value and a length; Length stays 255 until it is set.
    /// </summary>
    public class SqlProperty
    {
        private int _length = 255;

        public string Name { get; set; }
        public object Value { get; set; }

        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }
    }
}
