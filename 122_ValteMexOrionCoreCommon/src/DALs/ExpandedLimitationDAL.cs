/*
 * Stores and removes rows of the ExpandedLimitations table, keyed by a limitation ID plus a table
 * name, through parameterized text commands from SqlHelper. Reads return the rows of one
 * limitation, mapped onto ExpandedLimitation objects. The upsert inserts or updates one
 * (LimitationID, TableName) row and reports whether a row changed. The ID-based and entity-based
 * deletes validate their input and pass fixed WHERE fragments to one private helper, while the
 * unknown-type and orphan deletes build their own commands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Models.Limitations;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class ExpandedLimitationDAL : IExpandedLimitationDAL
    {
        public IEnumerable<ExpandedLimitation> GetExpandedLimitationsByLimitationId(int limitationId)
        {
            // Every column of each matching row is selected, and EntityHydrator maps the result
            // set onto ExpandedLimitation instances.
            const string query = "SELECT * FROM [dbo].[ExpandedLimitations] WHERE [LimitationID] = @limitationId";

            using (var cmd = SqlHelper.GetTextCommand(query))
            {
                cmd.Parameters.AddWithValue("@limitationId", limitationId);
                
                return EntityHydrator.PopulateCollectionFromSqlCommand<ExpandedLimitation>(cmd);
            }
        }

        /// <summary>
        /// Returns true when the insert branch adds the row or the update branch changes it. An
        /// update whose five values all equal the stored ones matches no row, so ExecuteNonQuery
        /// returns 0 and the method returns false even though the row exists.
        /// </summary>
        public bool UpsertExpandedLimitation(ExpandedLimitation expandedLimitation)
        {
            // SET NOCOUNT OFF keeps the affected-row count that the == 1 check depends on. The
            // EXCEPT comparison treats two NULLs as equal, so a change to or from NULL in a
            // compared column also triggers the update.
            var query = @"SET NOCOUNT OFF;
SET TRANSACTION ISOLATION LEVEL READ COMMITTED;
IF NOT EXISTS(SELECT TOP 1 * FROM [dbo].[ExpandedLimitations]
   WHERE [LimitationID]=@LimitationID AND [TableName]=@TableName)
INSERT [dbo].[ExpandedLimitations]
      ([LimitationID]
      ,[TableName]
      ,[LimitationTypeID]
      ,[Definition]
      ,[WhereClause]
      ,[OwnerEntityID]
      ,[OwnerEntityType])
VALUES
      (@LimitationID
      ,@TableName
      ,@LimitationTypeID
      ,@Definition
      ,@WhereClause
      ,@OwnerEntityID
      ,@OwnerEntityType)
OPTION (OPTIMIZE FOR UNKNOWN)
ELSE
UPDATE [dbo].[ExpandedLimitations]
   SET [Definition]=@Definition
      ,[WhereClause]=@WhereClause
      ,[OwnerEntityID]=@OwnerEntityID
      ,[OwnerEntityType]=@OwnerEntityType
      ,[LimitationTypeID]=@LimitationTypeID
WHERE ([LimitationID]=@LimitationID AND [TableName]=@TableName)
   AND EXISTS(SELECT [Definition], [WhereClause], [OwnerEntityID], [OwnerEntityType], [LimitationTypeID]
    EXCEPT SELECT @Definition, @WhereClause, @OwnerEntityID, @OwnerEntityType, @LimitationTypeID)
OPTION (OPTIMIZE FOR UNKNOWN);";

            using (var cmd = SqlHelper.GetTextCommand(query))
            {
                // LimitationID and TableName identify the row in both the existence check and the
                // UPDATE's WHERE, so an upsert never overwrites these two values.
                cmd.Parameters.Add(new SqlParameter("LimitationID", SqlDbType.Int) { Value = expandedLimitation.LimitationID });
                cmd.Parameters.Add(new SqlParameter("TableName", SqlDbType.NVarChar, 255) { Value = expandedLimitation.TableName });
                cmd.Parameters.Add(new SqlParameter("LimitationTypeID", SqlDbType.Int) { Value = expandedLimitation.LimitationTypeID });
                cmd.Parameters.Add(new SqlParameter("Definition", SqlDbType.NVarChar, -1) { Value = expandedLimitation.Definition });
                cmd.Parameters.Add(new SqlParameter("WhereClause", SqlDbType.NVarChar, -1) { Value = expandedLimitation.WhereClause });
                // An OwnerEntityID of 0 is sent as NULL, so 0 and an absent owner are stored the
                // same way; for example, 0 becomes NULL while 42 stays 42.
                cmd.Parameters.Add(new SqlParameter("OwnerEntityID", SqlDbType.Int) { Value = expandedLimitation.OwnerEntityID == 0 ? DBNull.Value : expandedLimitation.OwnerEntityID });
                cmd.Parameters.Add(new SqlParameter("OwnerEntityType", SqlDbType.NVarChar, 255) { Value = expandedLimitation.OwnerEntityType });

                return SqlHelper.ExecuteNonQuery(cmd) == 1;
            }
        }

        /// <summary>
        /// Removes the expanded rows of one limitation and returns how many were deleted. IDs of 0
        /// or below throw before any command is built.
        /// </summary>
        public int DeleteExpandedLimitations(int limitationId)
        {
            if (limitationId < 1)
            {
                throw new ArgumentOutOfRangeException("limitationId", limitationId, "Delete is not supported for limitation with non-positive IDs");
            }

            return DeleteExpandedLimitationsByParams(new Dictionary<string, SqlParameter>
            {
                { "[LimitationID]=@limitationId", new SqlParameter("limitationId", SqlDbType.Int) { Value = limitationId } }
            });
        }

        /// <summary>
        /// Narrows the delete by limitation ID to rows whose TableName equals entityType. A null,
        /// empty or whitespace entityType throws ArgumentException.
        /// </summary>
        public int DeleteExpandedLimitationsByEntity(int limitationId, string entityType)
        {
            if (limitationId < 1)
            {
                throw new ArgumentOutOfRangeException("limitationId", limitationId, "Delete is not supported for limitation with non-positive IDs");
            }

            if (string.IsNullOrWhiteSpace(entityType))
            {
                throw new ArgumentException("Entity type needs to be specified.", "entityType");
            }

            return DeleteExpandedLimitationsByParams(new Dictionary<string, SqlParameter>
            {
                { "[LimitationID]=@limitationId", new SqlParameter("limitationId", SqlDbType.Int) { Value = limitationId } },
                { "[TableName]=@tableName", new SqlParameter("tableName", SqlDbType.NVarChar, 255) { Value = entityType } }
            });
        }

        public int DeleteExpandedLimitationsOfUnknownTypes(int limitationId, ISet<string> knownTypes)
        {
            if (knownTypes == null)
            {
                throw new ArgumentException("knownTypes");
            }

            if (limitationId < 1)
            {
                throw new ArgumentOutOfRangeException("limitationId", limitationId, "LimitationId needs to be positive number.");
            }

            // An empty set returns 0 without running a query, because the NOT IN list below needs
            // at least one value.
            if (knownTypes.Count < 1)
            {
                return 0;
            }

            using (var cmd = SqlHelper.GetTextCommand(string.Empty))
            {
                // The limitation ID is appended as an int, so only digits enter the SQL text, and
                // each known type gets its own positional parameter. For example, ID 7 with
                // {"Nodes","Volumes"} gives "[LimitationID] = 7 AND [TableName] NOT IN
                // (@knownType_0,@knownType_1)".
                cmd.CommandText = new System.Text.StringBuilder(@"SET TRANSACTION ISOLATION LEVEL READ COMMITTED;
DELETE FROM [ExpandedLimitations] WHERE [LimitationID] = ")
                    .Append(limitationId)
                    .Append(" AND [TableName] NOT IN (")
                    .Append(string.Join(",", knownTypes.Select((type, i) =>
                    {
                        // The projection adds each parameter when string.Join enumerates it once,
                        // which keeps the parameter list and the placeholders in step.
                        var paramName = "knownType_" + i;
                        cmd.Parameters.Add(new SqlParameter(paramName, SqlDbType.NVarChar, 255) { Value = type });
                        return "@" + paramName;
                    })))
                    .Append(")")
                    .ToString();

                return SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public int DeleteExpandedLimitationOrphans()
        {
            // Deletes rows whose LimitationID is NULL, has no row in Limitations, or belongs to a
            // limitation whose type has no row in LimitationTypes. A missing limitation also
            // leaves the LimitationTypes join empty, so the second test catches that case too.
            using (var cmd = SqlHelper.GetTextCommand(@"SET NOCOUNT OFF; SET TRANSACTION ISOLATION LEVEL READ COMMITTED;
DELETE [EL] FROM [ExpandedLimitations] [EL]
LEFT JOIN [Limitations] [L] ON [L].[LimitationID] = [EL].[LimitationID]
LEFT JOIN [LimitationTypes] [LT] ON [L].[LimitationTypeID] = [LT].[LimitationTypeID]
WHERE [EL].[LimitationID] IS NULL OR [LT].[LimitationTypeID] IS NULL"))
            {
                return SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        private int DeleteExpandedLimitationsByParams(Dictionary<string, SqlParameter> parameters)
        {
            if (parameters == null || parameters.Keys.Count == 0)
            {
                throw new ArgumentNullException("parameters");
            }

            using (var cmd = SqlHelper.GetTextCommand(string.Format("DELETE FROM [ExpandedLimitations] WHERE {0}", string.Join(" AND ", parameters.Keys))))
            {
                cmd.Parameters.AddRange(parameters.Values.ToArray());
                
                return SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }
}
