/*
 * Migrates a source table into a target entity through the dbm_Migrate2Partitioned stored
 * procedure and records progress in dbo.LazyUpgradeStatus under the configured InstanceID. The
 * order of use is: Init reads the Configuration element, then StartUpgrade inserts a status row
 * with the source row count. Next, FinishLazyUpgrade or DoContinueLazyUpgrade creates the optional
 * view, runs the procedure, stamps the end date, drops the view and may drop the source table. All
 * SQL goes through ExecuteNonQuery or ExecuteScalar, which use customConnectionString when it is
 * set and SqlHelper's default otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Common;
using ValteMex.Common.Extensions;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Interfaces;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using static ValteMex.Database.Client.DatabaseExtensions;

namespace ValteMex.Orion.Core.Common.Upgrade
{
	public class MigrationToTimeSeries : ILazyUpgrade
	{
		private static readonly Log log = new Log();

		public LazyUpgradeInfo Info { get; private set; }

		private string sourceTableName;
		private string transViewName;
		private string transViewDdl;
		private string targetEntity;
		private byte granularity;
		private Guid instanceID;
		private bool dropSourceTable;
		/// <summary>
		/// Set only while FinishLazyUpgrade runs and cleared in its finally block, so calls made at
		/// any other time use the default connection.
		/// </summary>
		private SqlConnection customConnectionString;

		private static class XmlNames
		{
			public const string InstanceID = nameof(InstanceID);
			public const string SourceTable = nameof(SourceTable);
			public const string TransformationView = nameof(TransformationView);
			public const string TargetEntity = nameof(TargetEntity);
			public const string Granularity = nameof(Granularity);
			public const string TransformationViewDdl = "TransformationViewDDL";
			public const string DropSourceTable = nameof(DropSourceTable);

			/// <summary>
			/// DropSourceTable is not in this list, so it may be omitted.
			/// </summary>
			public static readonly IEnumerable<string> RequiredProps = new[] {
				InstanceID,
				SourceTable,
				TransformationView,
				TargetEntity,
				Granularity,
				TransformationViewDdl
			};

			public static readonly IEnumerable<byte> SupportedGranularities = new byte[] { 1, 2, 3 };
		}

		public void Init(XElement config, LazyUpgradeInfo info)
		{
			log.Debug("Reading configuration");
			// All six required names are checked before any value is read. The exception message
			// lists the full set of required fields.
			if (XmlNames.RequiredProps.Any(requiredElement => config.Element(requiredElement) == null))
			{
				log.Error("Incomplete configuration: " + config?.ToString());
				throw new ArgumentException($"Incomplete configuration: {config}, required fields: {string.Join(", ", XmlNames.RequiredProps)}");
			}

			var instanceIDXml = config.Element(XmlNames.InstanceID);
			var srcTableXml = config.Element(XmlNames.SourceTable);
			var transViewXml = config.Element(XmlNames.TransformationView);
			var targetEntityXml = config.Element(XmlNames.TargetEntity);
			var granularityXml = config.Element(XmlNames.Granularity);
			var transViewDdlXml = config.Element(XmlNames.TransformationViewDdl);
			var dropSourceTableXml = config.Element(XmlNames.DropSourceTable);

			Info = info;
			instanceID = Guid.Parse(instanceIDXml.Value);
			sourceTableName = srcTableXml.Value;
			transViewName = transViewXml.Value;
			targetEntity = targetEntityXml.Value;
			// Convert.ToByte throws OverflowException outside 0–255, for example on "300". A value
			// that fits but is not 1, 2 or 3, such as "4", is rejected by the check below.
			granularity = Convert.ToByte(granularityXml.Value);
			if (!XmlNames.SupportedGranularities.Contains(granularity))
			{
				throw new ArgumentNullException(XmlNames.Granularity,
					$"Element {XmlNames.Granularity} must be one of the following values: " + string.Join(",", XmlNames.SupportedGranularities));
			}
			transViewDdl = transViewDdlXml.Value;
			// A missing element means true. Otherwise Convert.ToBoolean accepts "True" or "False"
			// in any case: "false" keeps the source table and "0" throws FormatException.
			dropSourceTable = dropSourceTableXml == null || Convert.ToBoolean(dropSourceTableXml.Value);
		}

		public void StartUpgrade()
		{
			// When the source table is not found, the sequence is empty and no status row is
			// created.
			GetSourceTableRowCounts().Iterate(InsertLazyUpgradeStatus);
		}

		private IEnumerable<long> GetSourceTableRowCounts()
		{
			log.DebugFormat("Checking source table {0}", sourceTableName);

			// Rows of the heap (index_id 0) or clustered index (index_id 1) are summed across
			// partitions, so each row counts once. For an unknown table OBJECT_ID gives no match
			// and the query returns no row.
			var statement = @"
SELECT SUM(p.rows) AS [rows]
FROM sys.partitions p 
WHERE p.object_id = OBJECT_ID(@tableName) AND index_id IN (0, 1)
GROUP BY p.object_id";

			var sqlParams = new[] {
				new SqlParameter("@tableName", System.Data.SqlDbType.NVarChar, 776).SetValue(sourceTableName),
			};
			var rowcountStr = ExecuteScalar(statement, sqlParams);

			log.InfoFormat("Source table {0} has {1} rows", sourceTableName, rowcountStr);

			// A null result is taken to mean the table was not found.
			if (rowcountStr == null)
			{
				return Enumerable.Empty<long>();
			}
			return new[] { Convert.ToInt64(rowcountStr) };
		}

		private void InsertLazyUpgradeStatus(long rowcount)
		{
			log.DebugFormat("Checking lazy upgrade status for instance {0}", instanceID);
			// The insert happens only when no row with this instance ID exists, so rerunning
			// StartUpgrade keeps the first StartDateUtc and row count. MigratedRowCount starts at
			// 0.
			string statement = @"
IF NOT EXISTS(SELECT 1 FROM [dbo].[LazyUpgradeStatus] WITH (HOLDLOCK, UPDLOCK) WHERE ID = @instanceID)
BEGIN
    INSERT INTO dbo.LazyUpgradeStatus
    (
        ID, TypeID, Description,
        StartDateUtc,
        InitialTotalRowCount, MigratedRowCount, TargetVersion
    )
    VALUES
    (
        @instanceID, @typeID, @description,
        GETUTCDATE(),
        @rowcount, 0, @targetVersion		
    )
END";

			var sqlParams = new[] {
				new SqlParameter("@instanceID", System.Data.SqlDbType.UniqueIdentifier).SetValue(instanceID),
				new SqlParameter("@typeID", System.Data.SqlDbType.UniqueIdentifier).SetValue(Info.TypeID),
				new SqlParameter("@description", System.Data.SqlDbType.NVarChar, 255).SetValue(Info.Description),
				new SqlParameter("@rowcount", System.Data.SqlDbType.BigInt).SetValue(rowcount),
				new SqlParameter("@targetVersion", System.Data.SqlDbType.Int).SetValue(Info.TargetDbVersion),
			};
			ExecuteNonQuery(statement, sqlParams);
		}

		public void FinishLazyUpgrade(SqlConnection connection)
		{
			customConnectionString = connection;
			try {
				DoContinueLazyUpgrade();
			}
			finally {
				customConnectionString = null;
			}
		}

		public bool IsLazyUpgradeStarted()
		{
			return true;
		}

		public bool DoContinueLazyUpgrade()
		{
			// The steps run in this order and any SQL error propagates and stops the rest. For
			// example, a failed migration leaves the end date unset, the view in place and the
			// source table untouched.
			CreateTransformationView();

			ExecuteMigration();

			UpdateEndDate();

			DropTransformationView();

			if (dropSourceTable)
			{
				DropSourceTable();
			}

			return false;
		}

		private void CreateTransformationView()
		{
			// Null or whitespace DDL skips creation, but the migration below still reads from the
			// object named by TransformationView.
			if (string.IsNullOrWhiteSpace(transViewDdl))
			{
				return;
			}

			log.DebugFormat("Executing transformation view DDL for view {0}", transViewName);
			// Every "{viewName}" in the DDL template is replaced with the configured view name.
			var ddl = transViewDdl.Replace("{viewName}", transViewName);
			ExecuteNonQuery(ddl);
		}

		private void ExecuteMigration(SqlConnection sqlConnection = null)
		{
			log.DebugFormat("Executing migration from {0} to {1}, granularity: {2}", transViewName, targetEntity, granularity);

			var sqlParams = new[] {
				new SqlParameter("@tab_name", System.Data.SqlDbType.NVarChar, 96).SetValue(targetEntity),
				new SqlParameter("@source_object_name", System.Data.SqlDbType.NVarChar, 128).SetValue(transViewName),
				new SqlParameter("@granularity", System.Data.SqlDbType.TinyInt).SetValue(granularity),
			};
			// The factory makes ExecuteNonQuery build a stored-procedure command instead of a text
			// command.
			ExecuteNonQuery($"dbm_Migrate2Partitioned", sqlParams, SqlHelper.GetStoredProcCommand);
		}

		private void UpdateEndDate()
		{
			log.DebugFormat("Updating EndDate for instance {0} if not updated yet", instanceID);
			// The EndDateUtc IS NULL condition keeps the first end date on later runs. It sets
			// MigratedRowCount to the initial total, and when no status row exists nothing is
			// updated.
			string statement = @"
UPDATE [dbo].[LazyUpgradeStatus] SET
	MigratedRowCount = InitialTotalRowCount,
	LastUpdateDateUtc = GETUTCDATE(),
	EndDateUtc = GETUTCDATE()
WHERE
	ID = @instanceID AND EndDateUtc IS NULL";
			var sqlParams = new[] {
				new SqlParameter("@instanceID", System.Data.SqlDbType.UniqueIdentifier).SetValue(instanceID),
			};
			ExecuteNonQuery(statement, sqlParams);
		}

		private void DropTransformationView()
		{
			log.DebugFormat("Dropping transformation view {0}", transViewName);
			// The name is bracketed with QUOTENAME and looked up in dbo only. The view is dropped
			// only if it exists, so a skipped creation or a second run drops nothing.
			var statement = @"
IF EXISTS (SELECT 1 FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].' + QUOTENAME(@objectName))) BEGIN
    DECLARE @sql NVARCHAR(MAX) = N'DROP VIEW [dbo].' + QUOTENAME(@objectName);
    EXEC sp_executesql @sql;
END";
			var sqlParams = new[] {
				new SqlParameter("@objectName", System.Data.SqlDbType.NVarChar, 128).SetValue(transViewName),
			};
			ExecuteNonQuery(statement, sqlParams);
		}

		private void DropSourceTable()
		{
			log.DebugFormat("Dropping source table {0}", sourceTableName);
			// Same existence check as for the view, restricted to tables in dbo. This step runs
			// after the end date has been set.
			var statement = @"
IF EXISTS (SELECT 1 FROM sys.tables WHERE object_id = OBJECT_ID(N'[dbo].' + QUOTENAME(@objectName))) BEGIN
    DECLARE @sql NVARCHAR(MAX) = N'DROP TABLE [dbo].' + QUOTENAME(@objectName);
    EXEC sp_executesql @sql;
END";
			var sqlParams = new[] {
				new SqlParameter("@objectName", System.Data.SqlDbType.NVarChar, 128).SetValue(sourceTableName),
			};
			ExecuteNonQuery(statement, sqlParams);
		}

		public int GetProgress()
		{
			return 0;
		}

		private void ExecuteNonQuery(string sqlStatement, SqlParameter[] sqlParamValues = null, Func<string, SqlCommand> cmdFactory = null)
		{
			try {
				// A plain text command is built when cmdFactory is null or returns null, and the
				// command is disposed after it runs.
				using (var cmd = cmdFactory?.Invoke(sqlStatement) ?? SqlHelper.GetTextCommand(sqlStatement))
				{
					if (sqlParamValues != null)
					{
						cmd.Parameters.AddRange(sqlParamValues);
					}

					if (customConnectionString == null)
					{
						SqlHelper.ExecuteNonQuery(cmd);
					}
					else
					{
						SqlHelper.ExecuteNonQuery(cmd, customConnectionString);
					}
				}
			} catch (Exception ex) {
				log.Error("Error while running " + sqlStatement + ".", ex);
				// Rethrows the original exception, with its stack trace, after the failing
				// statement has been logged.
				throw;
			}
		}

		private object ExecuteScalar(string sqlStatement, SqlParameter[] sqlParamValues = null)
		{
			try
			{
				using (var cmd = SqlHelper.GetTextCommand(sqlStatement))
				{
					if (sqlParamValues != null)
					{
						cmd.Parameters.AddRange(sqlParamValues);
					}

					if (customConnectionString == null)
					{
						return SqlHelper.ExecuteScalar(cmd);
					}
					return SqlHelper.ExecuteScalar(cmd, customConnectionString);
				}
			}
			catch (Exception ex)
			{
				log.Error("Error while running " + sqlStatement + ".", ex);
				throw;
			}
		}
	}
}
