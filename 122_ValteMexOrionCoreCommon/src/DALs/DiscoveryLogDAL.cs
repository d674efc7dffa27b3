/*
 * Writes discovery results to the database. WriteDiscoveryLog inserts one DiscoveryLogs row per
 * call from a DiscoveryLog entry, using parameters. WriteDiscoveryLogItems bulk-copies a list of
 * items into DiscoveryLogItems, streaming them through a data reader built from a four-column
 * accessor.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class DiscoveryLogDAL : IDiscoveryLogDAL
    {
        public void WriteDiscoveryLog(DiscoveryLog discoveryLogEntry)
        {
            const string sql = @"
INSERT INTO [dbo].[DiscoveryLogs]
           ([ProfileID]
           ,[FinishedUTC]
           ,[AutoImport]
           ,[Result]
           ,[ResultDescription]
           ,[ErrorMessage]
           ,[BatchID])
     VALUES
           (@profileID
           ,@finishedUTC
           ,@autoImport
           ,@result
           ,@resultDescription
           ,@errorMessage
           ,@batchID)";

            using (var cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@profileID", discoveryLogEntry.ProfileID);
                cmd.Parameters.AddWithValue("@finishedUTC", discoveryLogEntry.FinishedTimeStamp);
                cmd.Parameters.AddWithValue("@autoImport", discoveryLogEntry.AutoImport);
                cmd.Parameters.AddWithValue("@result", discoveryLogEntry.Result);
                cmd.Parameters.AddWithValue("@resultDescription", discoveryLogEntry.ResultDescription);
                // Only ErrorMessage is mapped from null to DBNull.Value, giving SQL NULL; a
                // parameter whose value is null is not sent at all.
                cmd.Parameters.AddWithValue("@errorMessage", (object) discoveryLogEntry.ErrorMessage ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@batchID", discoveryLogEntry.BatchID);
                
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public void WriteDiscoveryLogItems(List<DiscoveryLogItem> discoveryLogItems)
        {
            // Defines the BatchID, EntityType, DisplayName and NetObjectID columns in this order;
            // the reader pulls each value from every item through these selectors.
            var accessor = new SinglePropertyAccessor<DiscoveryLogItem>()
                .AddColumn("BatchID", p => p.BatchID)
                .AddColumn("EntityType", p => p.EntityType)
                .AddColumn("DisplayName", p => p.DisplayName)
                .AddColumn("NetObjectID", p => p.NetObjectID);

            // The reader is disposed once the bulk copy into DiscoveryLogItems returns.
            using (var reader = new EnumerableDataReader<DiscoveryLogItem>(accessor, discoveryLogItems))
                SqlHelper.ExecuteBulkCopy("DiscoveryLogItems", reader, SqlBulkCopyOptions.Default);
        }
    }
}
