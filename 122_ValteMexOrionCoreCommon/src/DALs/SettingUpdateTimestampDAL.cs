/*
 * Reads and maintains rows in dbo.SettingUpdateTimestamp, where each row holds two nullable
 * timestamps for one OrionServerID. GetTimestamps loads every row into a dictionary. Both upsert
 * methods go through UpsertTableInternal, which puts the chosen column name into one SQL template
 * and runs it once per server ID. RemoveTimestamps deletes rows one server at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using System.Globalization;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class SettingUpdateTimestampDAL
    {
        /// <summary>
        /// Item1 is LastUpdated and Item2 is LastFileUpdated, and a NULL column becomes a null
        /// DateTime?. A repeated OrionServerID would make Dictionary.Add throw.
        /// </summary>
        public Dictionary<int, Tuple<DateTime?, DateTime?>> GetTimestamps()
        {
            using (var cmd = SqlHelper.GetTextCommand("SELECT OrionServerID, LastUpdated, LastFileUpdated FROM dbo.SettingUpdateTimestamp"))
                using (var rdr = SqlHelper.ExecuteReader(cmd))
                {
                    var result = new Dictionary<int, Tuple<DateTime?, DateTime?>>();
                    while (rdr.Read())
                        result.Add((int)rdr["OrionServerID"], new Tuple<DateTime?, DateTime?>(
                            rdr.IsDBNull(rdr.GetOrdinal("LastUpdated")) ? null : (DateTime?)rdr["LastUpdated"],
                            rdr.IsDBNull(rdr.GetOrdinal("LastFileUpdated")) ? null : (DateTime?)rdr["LastFileUpdated"]));

                    return result;
                }
        }

        /// <summary>
        /// Passing null makes UpsertTableInternal stamp LastUpdated with the current UTC time.
        /// </summary>
        public void UpsertTimestamp(IList<int> orionServerIds)
        {
            UpsertTableInternal("LastUpdated", orionServerIds, null);
        }

        public void UpsertFileTimestamp(IList<int> orionServerIds, DateTime fileTimestamp)
        {
            UpsertTableInternal("LastFileUpdated", orionServerIds, fileTimestamp);
        }

        /// <summary>
        /// {0} is replaced by the column name. Under SERIALIZABLE, the UPDATE and the fallback
        /// INSERT run in one transaction, so a server without a row gets one inserted rather than
        /// the update matching nothing.
        /// </summary>
        private const string UpsertCommandFormatSql =
@"
SET TRANSACTION ISOLATION LEVEL SERIALIZABLE;
BEGIN TRANSACTION;
UPDATE dbo.SettingUpdateTimestamp SET {0}=@timestamp WHERE OrionServerID=@orionServerId;
IF @@ROWCOUNT = 0
BEGIN
	INSERT dbo.SettingUpdateTimestamp (OrionServerID, {0}) SELECT @orionServerId, @timestamp;
END
COMMIT TRANSACTION;";

        public void RemoveTimestamps(IList<int> orionServerIds)
        {
            const string sql = "DELETE FROM dbo.SettingUpdateTimestamp WHERE OrionServerID = @orionServerId";

            using (var cmd = new SqlCommand(sql))
            {
                // The parameter is added once and reassigned for each ID, and an empty list runs
                // no statement.
                cmd.Parameters.Add("orionServerId", SqlDbType.Int);

                foreach (int orionServerId in orionServerIds)
                {
                    cmd.Parameters["orionServerId"].Value = orionServerId;
                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
        }

        /// <summary>
        /// One command is reused for all IDs: the timestamp is bound once, so every server gets the
        /// same value, and only orionServerId changes between executions.
        /// </summary>
        private void UpsertTableInternal(string columnName, IList<int> orionServerIds, DateTime? timestamp)
        {
            using (var cmd = SqlHelper.GetTextCommand(string.Format(CultureInfo.InvariantCulture, UpsertCommandFormatSql, columnName)))
            {
                DateTime effectiveTimestamp = timestamp ?? DateTime.UtcNow;

                cmd.Parameters.AddWithValue("timestamp", effectiveTimestamp);
                cmd.Parameters.Add("orionServerId", SqlDbType.Int);

                foreach (int orionServerId in orionServerIds)
                {
                    cmd.Parameters["orionServerId"].Value = orionServerId;
                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
        }
    }
}
