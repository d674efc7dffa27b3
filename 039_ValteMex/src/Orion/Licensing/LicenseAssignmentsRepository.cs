/*
 * Stores license assignments in the Licensing_LicenseAssignments table, keyed by license key,
 * version and product name plus a server id or a pool id. LoadAll reads every row into a
 * LicenseAssignment and logs the full set at debug level. ReplaceAll deletes all rows and inserts
 * the given assignments in one transaction. The table is therefore replaced as a whole, or, if
 * anything throws before Commit, the transaction is disposed uncommitted and its changes are
 * rolled back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Licensing
{
	public class LicenseAssignmentsRepository : ILicenseAssignmentsRepository
	{
		private static readonly Log Log = new Log();

		public IReadOnlyCollection<LicenseAssignment> LoadAll()
		{
			const string sql = @"
select la.[LicenseKey]
      ,la.[LicenseVersion]
      ,la.[ProductName]
      ,la.[OrionServerId]
      ,la.[OrionPoolId]
from 
    [dbo].[Licensing_LicenseAssignments] la";
			using(var cmd = SqlHelper.GetTextCommand(sql))
			using(var reader = SqlHelper.ExecuteReader(cmd))
			{
				// ToArray forces the lazy ReadAll to run while the reader is still open; the
				// reader is disposed when the using block ends.
				var assignments = ReadAll(reader).ToArray();
				if(Log.IsDebugEnabled)
				{
					string formattedAssignments = assignments.Format(Environment.NewLine).DefaultIfEmpty("NONE");
					Log.Debug($"Loaded assignments from the store:\r\n{formattedAssignments}");
				}
				return assignments;
			}
		}

		/// <summary>
		/// Takes the complete set to store; an empty collection leaves the table empty.
		/// </summary>
		public void ReplaceAll(IReadOnlyCollection<LicenseAssignment> assignments)
		{
			if(assignments == null)
				throw new ArgumentNullException(nameof(assignments));
			using(var cnn = DatabaseFunctions.CreateConnection())
			using(SqlTransaction tran = cnn.BeginTransaction())
			{
				using(var cmd = SqlHelper.GetTextCommand(@"
DELETE FROM [dbo].[Licensing_LicenseAssignments]
"))
				{
					SqlHelper.ExecuteNonQuery(cmd, cnn, tran);
				}
				foreach(LicenseAssignment assignment in assignments)
				{
					using(var cmd = SqlHelper.GetTextCommand(@"
INSERT INTO [dbo].[Licensing_LicenseAssignments]
           ([LicenseKey]
           ,[LicenseVersion]
           ,[ProductName]
           ,[OrionServerId]
           ,[OrionPoolId])
     VALUES
           (@key
           ,@version
           ,@productName
           ,@serverId
           ,@poolId)"))
					{
						cmd.Parameters.AddWithValue("@key", assignment.License.LicenseKey);
						cmd.Parameters.AddWithValue("@version", assignment.License.LicenseVersion);
						cmd.Parameters.AddWithValue("@productName", assignment.License.ProductName);
						// A server consumer fills serverId and leaves poolId NULL, and a pool does
						// the reverse. The cast to object lets ?? fall back to DBNull.Value, which
						// AddWithValue needs for a SQL NULL where a plain null would not do.
						cmd.Parameters.AddWithValue("@serverId", ((object)(assignment.Consumer as IOrionServerIdentity)?.Id) ?? DBNull.Value);
						cmd.Parameters.AddWithValue("@poolId", ((object)(assignment.Consumer as IOrionPoolIdentity)?.Id) ?? DBNull.Value);
						SqlHelper.ExecuteNonQuery(cmd, cnn, tran);
					}
				}
				tran.Commit();
			}
		}

		private static IEnumerable<LicenseAssignment> ReadAll(IDataReader reader)
		{
			while(reader.Read())
			{
				var assignment = ReadOne(reader);
				yield return assignment;
			}
		}

		/// <summary>
		/// The identity is rebuilt with amountToActivate null because the table holds no such
		/// column. When both ids are present the pool id wins, since it is read last. A row with
		/// neither throws InvalidOperationException, which aborts LoadAll.
		/// </summary>
		private static LicenseAssignment ReadOne(IDataRecord record)
		{
			string key = Convert.ToString(record["LicenseKey"]);
			int version = Convert.ToInt32(record["LicenseVersion"]);
			string productName = Convert.ToString(record["ProductName"]);
			var license = new LicenseIdentity(key, version, productName, amountToActivate: null);
			ILicenseConsumerIdentity consumer = null;
			if(!Convert.IsDBNull(record["OrionServerID"]))
			{
				consumer = new OrionServerIdentity(Convert.ToInt32(record["OrionServerID"]));
			}
			if(!Convert.IsDBNull(record["OrionPoolId"]))
			{
				consumer = new OrionPoolIdentity(Convert.ToInt32(record["OrionPoolId"]));
			}
			if(consumer == null)
				throw new InvalidOperationException($"Assignment entry for license {license} must have either " +
				                                    $"Orion Server Id or Pool Id specified.");
			return new LicenseAssignment(license, consumer);
		}
	}
}
