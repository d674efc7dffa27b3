/*
 * Applies a payload by sending one parameterized UPDATE per entity, each on its own connection,
 * and can record the keys whose UPDATE matched no row. The SET list is built from the entity's
 * columns in name order, and a column override from the config is used where one exists. The WHERE
 * list pairs each part of the entity key with the key column at the same position. Values go
 * through the column's type conversion and nulls are sent as DBNull, so this path can write nulls
 * into the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    internal class BulkUpdateRowUpdatesStrategy<TKey> : BulkUpdateStrategyBase<TKey>
    {
        public BulkUpdateRowUpdatesStrategy(BulkUpdateConfig bulkUpdateConfig) : base(bulkUpdateConfig) { }

        public override void UpdateTable(BulkUpdatePayload<TKey> updatePayload)
        {
            UpdateTableInternal(updatePayload, null);
        }

        public override void UpdateTable(BulkUpdatePayload<TKey> updatePayload, out DataTable notUpdatedKeys)
        {
            // The key table is created before any update runs, so the caller gets a table even
            // when the payload is empty.
            UpdateTableInternal(updatePayload, notUpdatedKeys = CreateTableWithKeys());
        }

        private void UpdateTableInternal(BulkUpdatePayload<TKey> updatePayload, DataTable notUpdatedKeys)
        {
            if (updatePayload.IsEmpty)
                return;

            var incompleteDataColumns = updatePayload.GetIncompleteDataColumns();

            foreach (var entityData in updatePayload.Data)
            {
                List<SqlParameter> queryParameters = new List<SqlParameter>();

                List<string> updatePart = new List<string>();
                List<string> wherePart = new List<string>();

                // Sorting by column name gives every entity's statement the same SET order.
                foreach (var entityColumn in updatePayload.Data[entityData.Key].OrderBy(k => k.Key))
                {
                    var updateOverride = Config.SqlUpdateOverrides.TryGetColumnOverride(entityColumn.Key, columnName => $"@{columnName}", columnName => $"[tab].[{columnName}]", out string nodeAttrUpdateSqlOverride);
                    updatePart.Add(updateOverride ? nodeAttrUpdateSqlOverride : $"[tab].[{entityColumn.Key}] = @{entityColumn.Key}");

                    var entityColumnConversion = GetTypeConversion(entityColumn.Key);
                    queryParameters.Add(entityColumnConversion.ToSqlParameter(entityColumn.Key, entityColumn.Value ?? DBNull.Value));
                }

                // A key that is an ICollection is treated as a composite key whose elements match
                // Config.KeyColumnNames by position, and any other key is a single value. For key
                // {5, 7} and key columns NodeID and InterfaceID, the WHERE becomes [NodeID] =
                // @NodeID AND [InterfaceID] = @InterfaceID. The key must not have more parts than
                // there are key columns, or the index lookup fails.
                var entities = entityData.Key as ICollection ?? new[] { entityData.Key };
                int idx = 0;
                foreach(var entity in entities)
                {
                    var keyColumn = Config.KeyColumnNames[idx++];
                    wherePart.Add($"[{keyColumn}] = @{keyColumn}");

                    var keyColumnConversion = GetTypeConversion(keyColumn);
                    queryParameters.Add(keyColumnConversion.ToSqlParameter(keyColumn, entity ?? DBNull.Value));
                }

                var query = $@"UPDATE [tab] SET
{string.Join("," + Environment.NewLine, updatePart)}
FROM [dbo].[{Config.TargetTableName}] [tab]
WHERE {string.Join(" AND ", wherePart)}
;
SELECT @@ROWCOUNT";

                using (ValteMex.Data.SQL.DatabaseFunctions.CreateConnection())
                using (var cmd = ValteMex.Data.SQL.SqlHelper.GetTextCommand(query))
                {
                    cmd.Parameters.AddRange(queryParameters.ToArray());
                    // The batch ends with SELECT @@ROWCOUNT, so the scalar is the number of rows
                    // the UPDATE matched. Zero means no target row has this key.
                    int rows = (int)ValteMex.Data.SQL.SqlHelper.ExecuteScalar(cmd);

                    if (rows == 0 && notUpdatedKeys != null)
                    {
                        var values = new object[Config.KeyColumnNames.Count];
                        var colIdx = 0;

                        foreach(object entity in entities)
                        {
                            values[colIdx++] = entity;
                        }
                        notUpdatedKeys.Rows.Add(values);
                    }
                }
            }
        }

        /// <summary>
        /// Throws rather than guessing a type when the config has no conversion for the column.
        /// </summary>
        private BulkUpdateTypeConversion GetTypeConversion(string keyColumn)
        {
            if(Config.TypeMap.TryGetValue(keyColumn, out BulkUpdateTypeConversion keyColumnConversion))
                return keyColumnConversion;

            throw new InvalidOperationException($"Missing SQL type conversion for column {keyColumn} on table {Config.TargetTableName}.");
        }
    }
}
