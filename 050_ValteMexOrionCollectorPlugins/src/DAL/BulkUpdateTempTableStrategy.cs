/*
 * Applies a payload in one set-based pass. It creates a session temp table shaped as the key
 * columns plus the sorted payload columns, bulk-copies every entity row into it, runs a single
 * UPDATE joined on the key columns, and drops the temp table. All four steps share one connection,
 * because a # temp table exists only in the session that created it. When the caller asks for
 * not-updated keys, the same batch also selects the temp rows that have no matching target row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    internal class BulkUpdateTempTableStrategy<TKey> : BulkUpdateStrategyBase<TKey>
    {
        public BulkUpdateTempTableStrategy(BulkUpdateConfig bulkUpdateConfig) : base(bulkUpdateConfig) {}

        public override void UpdateTable(BulkUpdatePayload<TKey> updatePayload)
        {
            UpdateTableInternal(updatePayload, null);
        }

        /// <summary>
        /// The key table is assigned before the update runs, so it exists even when the payload is
        /// empty.
        /// </summary>
        public override void UpdateTable(BulkUpdatePayload<TKey> updatePayload, out DataTable notUpdatedKeys)
        {
            notUpdatedKeys = CreateTableWithKeys();
            UpdateTableInternal(updatePayload, notUpdatedKeys);
        }

        private void UpdateTableInternal(BulkUpdatePayload<TKey> updatePayload, DataTable notUpdatedKeys)
        {
            if (updatePayload == null)
                throw new ArgumentNullException(nameof(updatePayload));

            if(updatePayload.IsEmpty)
                return;

            // Missing values reach the temp table as nulls. For incomplete columns, the SET clause
            // replaces a null with the current target value, so a real null could not be told
            // apart from an absent value.
            if(updatePayload.HasNullValues)
                throw new InvalidOperationException($"{nameof(BulkUpdateTempTableStrategy<TKey>)} does not support null value propagation.");

            var returnNotUpdated = notUpdatedKeys != null;

            // The temp table definition, the data table and the SET list all use this sorted
            // column order, which keeps their columns lined up.
            var columns = GetTempTableColumnsPart(updatePayload.Columns.OrderBy(c => c));
            var tempTableName = GetTempTableName(columns);
            var createTempTableSql = BuildCreateTempTableStatement(tempTableName, columns);
            var updateSql = BuildUpdateStatement(updatePayload, returnNotUpdated, tempTableName);
            var dropTempTableSql = $"DROP TABLE {tempTableName}";

            DataTable dataTable = MakeDataTable(updatePayload);

            using (SqlConnection connection = ValteMex.Data.SQL.DatabaseFunctions.CreateConnection())
            {
                using (SqlCommand cmd = ValteMex.Data.SQL.SqlHelper.GetTextCommand(createTempTableSql))
                {
                    ValteMex.Data.SQL.SqlHelper.ExecuteNonQuery(cmd, connection);
                }
                // The bulk copy loads all rows in one operation under a table lock. The data
                // table's columns follow the same order as the CREATE TABLE columns.
                ValteMex.Data.SQL.SqlHelper.ExecuteBulkCopy(tempTableName, dataTable.CreateDataReader(), connection, null, SqlBulkCopyOptions.TableLock);

                using (SqlCommand cmd = ValteMex.Data.SQL.SqlHelper.GetTextCommand(updateSql))
                {
                    if (returnNotUpdated)
                    {
                        // @count is the number of rows sent. The batch compares it with @@ROWCOUNT
                        // to decide whether to look for missing keys.
                        cmd.Parameters.AddWithValue("@count", dataTable.Rows.Count);
                        IDataReader reader = ValteMex.Data.SQL.SqlHelper.ExecuteReader(cmd, connection);
                        while (reader.Read())
                        {
                            // The trailing SELECT lists only the key columns, in
                            // Config.KeyColumnNames order, so each reader row fills one key row
                            // directly.
                            var values = new object[Config.KeyColumnNames.Count];

                            reader.GetValues(values);
                            notUpdatedKeys.Rows.Add(values);
                        }
                        reader.Close();
                    }
                    else
                    {
                        ValteMex.Data.SQL.SqlHelper.ExecuteNonQuery(cmd, connection);
                    }
                }
                
                using (SqlCommand cmd = ValteMex.Data.SQL.SqlHelper.GetTextCommand(dropTempTableSql))
                {
                    ValteMex.Data.SQL.SqlHelper.ExecuteNonQuery(cmd, connection);
                }
            }
        }

        /// <summary>
        /// Emits one comma-separated column definition per line, key columns first and then the
        /// given columns. A column absent from the type map stops the update with an error that
        /// names it.
        /// </summary>
        private string GetTempTableColumnsPart(IEnumerable<string> columns)
        {
            var builder= new StringBuilder();
            foreach(var column in Config.KeyColumnNames.Concat(columns))
            {
                if(!Config.TypeMap.TryGetValue(column, out BulkUpdateTypeConversion columnConversion))
                    throw new InvalidOperationException($"Failed to update {Config.TargetTableName} table. No metadata for node property \"{column}\"");

                builder.AppendIfNotEmpty(",");
                builder.AppendLine(columnConversion.ToSqlColumnDefinition(column));
            }
            return builder.ToString();
        }

        /// <summary>
        /// The clustered key covers all key columns, the same columns the UPDATE joins on.
        /// </summary>
        private string BuildCreateTempTableStatement(string tempTableName, string tempTableColumns)
        {
            var primaryKeyBuilder = new StringBuilder();
            foreach (var column in Config.KeyColumnNames)
            {
                primaryKeyBuilder.AppendIfNotEmpty(",");
                primaryKeyBuilder.Append("[" + column + "]");
            }

            return $@"CREATE TABLE {tempTableName} (
                {tempTableColumns}
            PRIMARY KEY CLUSTERED({primaryKeyBuilder} ASC) WITH(IGNORE_DUP_KEY = OFF))";
        }

        /// <summary>
        /// The name is # plus the target name cut to 110 characters, then Update_ and the column
        /// text's hash as eight hex digits, so it is at most 126 characters long. For example,
        /// target Nodes with hash 1A2B3C4D gives #NodesUpdate_1A2B3C4D. The same column layout
        /// gives the same name within one process.
        /// </summary>
        internal string GetTempTableName(string columns)
        {
            var truncatedTargetName = Config.TargetTableName;
            if (truncatedTargetName.Length > 110)
            {
                truncatedTargetName = truncatedTargetName.Substring(0, 110);
            }
            int columnsHash = columns.GetHashCode();
            return $"#{truncatedTargetName}Update_{columnsHash:X8}";
        }

        /// <summary>
        /// Each SET item uses the column override when one exists. Otherwise a column that some
        /// rows lack uses the ISNULL form, so those rows keep their current value, and any other
        /// column is assigned directly. For example, Caption missing from one row gives
        /// [tab].[Caption] = ISNULL([d].[Caption], [tab].[Caption]).
        /// </summary>
        internal string BuildUpdateStatement(BulkUpdatePayload<TKey> updatePayload, bool returnNotUpdated, string tempTableName)
        {
            var updateSetBuilder = new StringBuilder();
            var incompleteDataColumns = updatePayload.GetIncompleteDataColumns();
            foreach(var column in updatePayload.Columns.OrderBy(c => c))
            {
                updateSetBuilder.AppendIfNotEmpty(",");

                // The two callbacks hand the override the expression for the incoming value, which
                // falls back to the current value when null, and the expression for the target
                // column.
                var updateOverride = Config.SqlUpdateOverrides.TryGetColumnOverride(column,
                    columnName => "ISNULL([d].[" + columnName + "], [tab].[" + columnName + "])",
                    columnName => "[tab].[" + columnName + "]", out string nodeAttrUpdateSqlOverride);
                
                updateSetBuilder.AppendLine(
                    updateOverride
                    ? nodeAttrUpdateSqlOverride
                    : (incompleteDataColumns.Contains(column)
                        ? "[tab].[" + column + "] = ISNULL([d].[" + column + "], [tab].[" + column + "])"
                        : "[tab].[" + column + "] = [d].[" + column + "]")
                );
            }

            var joinBuilder = new StringBuilder();
            foreach(var column in Config.KeyColumnNames)
            {
                joinBuilder.AppendIfNotEmpty(" AND ");
                joinBuilder.Append($"[tab].[{column}] = [d].[{column}]");
            }

            string diffStatementPart = string.Empty;
            string rowCountStatement = "SET NOCOUNT ON;";
            // When keys are not wanted, the batch starts with SET NOCOUNT ON. When they are
            // wanted, the IF reads @@ROWCOUNT straight after the UPDATE. If fewer rows changed
            // than were sent, it returns the temp rows with no target match, found by a LEFT JOIN
            // where the target key is null. For example, 10 rows sent and 8 updated return two
            // keys.
            if (returnNotUpdated)
            {
                rowCountStatement = string.Empty;
                diffStatementPart = $@"
IF (@@ROWCOUNT < @count)
    SELECT {string.Join(",", Config.KeyColumnNames.Select(colName => $"[d].[{colName}]"))}
    FROM [{tempTableName}] [d]
    LEFT JOIN [{ Config.TargetTableName }] [tab] ON {joinBuilder}
    WHERE [tab].[{Config.KeyColumnNames.First()}] IS NULL";
            }

            // FORCESEEK makes SQL Server read the target through an index seek for the join
            // instead of choosing a scan.
            return $@"{rowCountStatement}
UPDATE [tab]
SET
    {updateSetBuilder}
FROM [{Config.TargetTableName}] [tab] WITH (FORCESEEK)
INNER JOIN [{tempTableName}] [d] ON {joinBuilder}
" + diffStatementPart;
        }

        /// <summary>
        /// Builds the rows for the bulk copy, with key parts first in key column order and then
        /// each sorted payload column.
        /// </summary>
        private DataTable MakeDataTable(BulkUpdatePayload<TKey> updatePayload)
        {
            DataTable eNodesDataTable = new DataTable();

            var updatedColumns = updatePayload.Columns.OrderBy(c => c).ToArray();

            foreach (var column in Config.KeyColumnNames)
            {
                var keyColumnConversion = Config.TypeMap[column];
                eNodesDataTable.Columns.Add(column, keyColumnConversion.NetType);
            }

            foreach (var column in updatedColumns)
            {
                if(!Config.TypeMap.TryGetValue(column, out BulkUpdateTypeConversion columnConversion))
                    throw new InvalidOperationException($"Failed to update {Config.TargetTableName} table. No metadata for node property \"{column}\"");

                eNodesDataTable.Columns.Add(column, columnConversion.NetType);
            }

            foreach (var pair in updatePayload.Data)
            {
                // A composite key spreads over the leading key columns, and any other key fills
                // the first column alone.
                var keys = pair.Key as ICollection ?? new[] { pair.Key };
                var values = new object[keys.Count + updatedColumns.Length];

                int idx = 0;
                foreach(var key in keys)
                {
                    values[idx++] = key;
                }

                idx = 0;
                for (; idx < updatedColumns.Length; idx++)
                {
                    // Only values the entity has are copied. The others stay null in the array,
                    // which the DataTable stores as the column default, DBNull.
                    if (pair.Value.TryGetValue(updatedColumns[idx], out object value))
                        values[idx + keys.Count] = value;
                }
                
                eNodesDataTable.Rows.Add(values);
            }

            return eNodesDataTable;
        }
    }
}
