/*
 * Reads and writes rows of the Engines and EngineProperties tables through SqlHelper commands,
 * reading each column with DatabaseFunctions helpers. Static methods look engines up by machine
 * name, server type or id and return 0 or null when no row matches. The IEngineDAL members either
 * map full rows into Models.Engine through one shared column list or forward to the static
 * methods. Writes build a dynamic UPDATE of Engines, upsert or insert single properties, and run a
 * transactional batch that upserts properties and then prunes the others of chosen types. The only
 * shared state is the static logger and the constant query text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// Helper methods interacting with the engines table via direct SQL access
    /// </summary>
    public class EngineDAL : IEngineDAL
    {
	    public const string ScaleFactorPropertyType = "Scale Factor";
        /// <summary>
        /// Shared by every call; only UpdateEngineInfo writes to it here, for its debug trace and
        /// for the exceptions it absorbs.
        /// </summary>
        private static readonly Log log = new Log();
        /// <summary>
        /// Column list that EngineFromReader expects, with the table aliased as [Engine]. Every
        /// column read there must appear here. The text ends with a space so callers can append a
        /// WHERE or JOIN clause directly.
        /// </summary>
        private const string baseQuery = @"SELECT [Engine].[EngineID]
              ,[Engine].[ServerName]
              ,[Engine].[IP]
              ,[Engine].[ServerType]
              ,[Engine].[PrimaryServers]
              ,[Engine].[KeepAlive]
              ,[Engine].[FailOverActive]
              ,[Engine].[SysLogKeepAlive]
              ,[Engine].[TrapsKeepAlive]
              ,[Engine].[Restart]
              ,[Engine].[Elements]
              ,[Engine].[Nodes]
              ,[Engine].[Interfaces]
              ,[Engine].[Volumes]
              ,[Engine].[Pollers]
              ,[Engine].[MaxPollsPerSecond]
              ,[Engine].[MaxStatPollsPerSecond]
              ,[Engine].[NodePollInterval]
              ,[Engine].[InterfacePollInterval]
              ,[Engine].[VolumePollInterval]
              ,[Engine].[NodeStatPollInterval]
              ,[Engine].[InterfaceStatPollInterval]
              ,[Engine].[VolumeStatPollInterval]
              ,[Engine].[RediscoveryInterval]
              ,[Engine].[LicensedElements]
              ,[Engine].[SerialNumber]
              ,[Engine].[LicenseKey]
              ,[Engine].[StartTime]
              ,[Engine].[CompanyName]
              ,[Engine].[CustomerID]
              ,[Engine].[Evaluation]
              ,[Engine].[EvalDaysLeft]
              ,[Engine].[PackageName]
              ,[Engine].[EngineVersion]
              ,[Engine].[WindowsVersion]
              ,[Engine].[ServicePack]
              ,[Engine].[AvgCPUUtil]
              ,[Engine].[MemoryUtil]
              ,[Engine].[PollingCompletion]
              ,[Engine].[StatPollInterval]
              ,[Engine].[BusinessLayerPort]
              ,[Engine].[FIPSModeEnabled]
              ,[Engine].[MasterEngineID]
              ,[Engine].[IsFree]
            FROM Engines [Engine] ";

        /// <summary>
        /// ServerType value for which GetOrionEngine follows MasterEngineID to another row. It is
        /// compared ignoring case.
        /// </summary>
        private const string nonOrionServerType = "RemoteCollector";

        /// <summary>
        /// Groups engines by ServerType into a map of EngineID to ServerName, leaving out rows
        /// whose type starts with "Hot-Standby". For example, rows (1,A,Primary), (2,B,Additional)
        /// and (3,C,Additional) give {Primary:{1:A}, Additional:{2:B,3:C}}. The same EngineID
        /// appearing twice under one type would make Dictionary.Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, Dictionary<int, string>> GetEngines()
        {
            var engines = new Dictionary<string, Dictionary<int, string>>();

            using (var cmd = SqlHelper.GetTextCommand(@"Select EngineID, ServerName, ServerType From dbo.Engines WITH(NOLOCK) WHERE dbo.Engines.ServerType NOT LIKE 'Hot-Standby%'"))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var serverType = DatabaseFunctions.GetString(reader, "ServerType");

                    // The first row of a type creates its inner dictionary, and later rows of that
                    // type are added to it.
                    if (engines.ContainsKey(serverType))
                    {
                        engines[serverType].Add(DatabaseFunctions.GetInt32(reader, "EngineID"), DatabaseFunctions.GetString(reader, "ServerName"));
                    }
                    else
                    {
                        engines[serverType] = new Dictionary<int, string>{{DatabaseFunctions.GetInt32(reader, "EngineID"),DatabaseFunctions.GetString(reader, "ServerName")}};
                    }
                }
            }

            return engines;
        }

        /// <summary>
        /// Determines if the current engine is running on the primary poller
        /// </summary>
        public static bool IsRunningOnPrimary()
        {
            // Compares the local machine name with the Primary row's ServerName, ignoring case.
            // When no Primary row exists, the name is null and Equals returns false.
            return Environment.MachineName.Equals(GetPrimaryEngineName(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the name of the primary polling engine
        /// </summary>
        public static string GetPrimaryEngineName()
        {
            // Only the scalar result of the query is used, so at most one ServerName comes back
            // even if several rows are typed Primary.
            using (var cmd = SqlHelper.GetTextCommand("Select ServerName From Engines WITH(NOLOCK) WHERE Engines.ServerType = 'Primary'"))
            {
                var result = SqlHelper.ExecuteScalar(cmd);
                // A null is also returned when there is no primary row, in which case ExecuteScalar
                // yields null.
                return (result == null || DBNull.Value.Equals(result)) ? null : result.ToString();
            }
        }

        /// <summary>
        /// Gets primary poller FIPS mode
        /// </summary>
        /// <returns>true if FIPS mode is enabled on primary poller</returns>
        public static bool GetFIPSModeOnPrimaryEngine()
        {
            using (var cmd = SqlHelper.GetTextCommand(@"SELECT FIPSModeEnabled FROM Engines WITH(NOLOCK) WHERE ServerType='Primary'"))
            {
                var result = SqlHelper.ExecuteScalar(cmd);
                // A missing row and a NULL column both read as false. Any non-boolean value would
                // make the cast throw InvalidCastException.
                return (result == null || result == DBNull.Value )? false : (bool)result;
            }
        }

        /// <summary>
        /// Returns the IP text of the first row whose ServerName matches, or null when none does.
        /// Whether the match ignores case depends on the column's collation.
        /// </summary>
        public static string GetEngineIpAddressByServerName(string serverName)
        {
            using (var cmd = SqlHelper.GetTextCommand("Select IP from Engines WITH(NOLOCK) where ServerName = @ServerName"))
            {
                cmd.Parameters.Add("@ServerName", SqlDbType.NVarChar).Value = serverName;
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        return DatabaseFunctions.GetString(reader, "IP");
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets engine id for the current machine.
        /// </summary>
        /// <returns>Identifier of the engine or 0 if not found</returns>
        public static int GetMyEngineId()
        {
            // The machine name is upper-cased before the lookup. Lower-case stored names still
            // match only if the ServerName collation is case-insensitive.
            return GetEngineIDByServerName(Environment.MachineName.ToUpperInvariant());
        }

        /// <summary>
        /// Gets engine id for the given server name.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <returns>Identifier of the engine or 0 if not found</returns>
        public static int GetEngineIDByServerName(string serverName)
        {
            // Only the first matching row is read; 0 stands for no match, so callers must treat 0
            // as absent rather than as an id.
            using (var cmd = SqlHelper.GetTextCommand("Select EngineID from Engines WITH(NOLOCK) where ServerName = @ServerName"))
            {
                cmd.Parameters.Add("@ServerName", SqlDbType.NVarChar).Value = serverName;
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        return DatabaseFunctions.GetInt32(reader, "EngineID");
                    }
                }
            }

            return 0;
        }

	    /// <summary>
	    /// Gets engine id for active local engine.
	    /// </summary>
	    /// <returns>Identifier of the engine or 0 if not found</returns>
	    public static int GetActiveLocalEngineId()
	    {
			// Fallbacks run in a fixed order: the local engine row, then the Primary id when
			// IsFullOrion holds, then the first Additional row when IsAnyPoller holds, then 0.
			// IsFullOrion is checked first, so a machine for which both settings hold gets the
			// Primary id.
			var engineId = GetMyEngineId();
			if (engineId > 0)
			{ //prefer running engine
				return engineId;
			}

			if (RegistrySettings.IsFullOrion())
			{ //return primary, independently if it is running or not
				// GetPrimaryEngineId itself returns 0 when no Primary row exists, so this branch
				// can still yield 0.
				return GetPrimaryEngineId();
			}

			if (RegistrySettings.IsAnyPoller())
			{ //similar as for primary, but pick additional
				// There is no ORDER BY, so when several Additional rows exist, which one is read
				// first is up to the database.
				using (var cmd = SqlHelper.GetTextCommand("SELECT EngineID FROM Engines WITH(NOLOCK) WHERE ServerType='Additional'"))
				using (var reader = SqlHelper.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
						engineId = DatabaseFunctions.GetInt32(reader, "EngineID");
						return engineId;
					}
				}
			}

			return 0;
	    }

        /// <summary>
        /// Runs the stored procedure swsp_GetUpdEngineID with the server name, IP and IsFree set to
        /// false, and unboxes its scalar as int. A null or non-int result throws, so the procedure
        /// must return an int id.
        /// </summary>
        public static int CreateUpdateEngine(string serverName, string ipAddress)
        {
            int engineId = 0;
            using (var cmd = SqlHelper.GetStoredProcCommand("swsp_GetUpdEngineID"))
            {
                cmd.Parameters.AddWithValue("ServerName", serverName);
                cmd.Parameters.AddWithValue("IpAddress", ipAddress);
                cmd.Parameters.AddWithValue("IsFree", false);
                engineId = (int) SqlHelper.ExecuteScalar(cmd);
            }
            return engineId;
        }

        /// <summary>
        /// With allowKeepAlive defaulting to true, an empty values map is accepted here and only
        /// refreshes KeepAlive.
        /// </summary>
        public static int UpdateEngineInfo(int engineID, Dictionary<string, object> values)
        {
            return UpdateEngineInfo(engineID, values, false, false);
        }

        /// <summary>
        /// Forwards with keep-alive enabled, so KeepAlive is always refreshed through this
        /// overload.
        /// </summary>
        public static int UpdateEngineInfo(int engineID, Dictionary<string, object> values, bool updateElements, bool interfacesAvailable)
        {
            return UpdateEngineInfo(engineID, values, updateElements, interfacesAvailable, true);
        }

        /// <summary>
        /// Builds one SQL batch: optional DECLARE/SET statements that count elements, then a single
        /// UPDATE of this engine's row. It returns the affected-row count from ExecuteNonQuery, or
        /// 0 when the statement throws.
        /// </summary>
        public static int UpdateEngineInfo(int engineID, Dictionary<string, object> values, bool updateElements, bool interfacesAvailable, bool allowKeepAlive)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Updating engine info for engine ID = {0}. Note: keepAlive contains SQL server's datetime value!", engineID);
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // At least one assignment must reach the SET clause. For example, empty values with
            // updateElements and allowKeepAlive both false would leave "UPDATE Engines SET" with
            // nothing after it. interfacesAvailable alone does not count.
            if (values.Count == 0 && !(updateElements||allowKeepAlive))
            {
                throw new InvalidOperationException(string.Format("Update of engine ID = {0} is not possible due to invalid combination of arguments.", engineID));
            }

            var commandBuilder = new StringBuilder();

            // The command starts with empty text; the real text is assigned further down, once all
            // parameters have been added.
            using (var command = SqlHelper.GetTextCommand(string.Empty))
            {
                if (updateElements)
                {
                    // Counts nodes on this engine plus on every engine whose MasterEngineID is
                    // this engine. Volumes are counted the same way through their node's EngineID.
                    commandBuilder.Append("DECLARE @nodes INT;SET @nodes=(SELECT COUNT(1) FROM Nodes WITH(NOLOCK) WHERE EngineID=@engineid OR EngineID IN (SELECT EngineID FROM Engines WITH(NOLOCK) WHERE MasterEngineID=@engineid));");
                    commandBuilder.Append("DECLARE @volumes INT;SET @volumes=(SELECT COUNT(1) FROM Volumes v WITH(NOLOCK) JOIN Nodes n WITH(NOLOCK) ON n.NodeID=v.NodeID WHERE n.EngineID=@engineid OR n.EngineID IN (SELECT EngineID FROM Engines WITH(NOLOCK) WHERE MasterEngineID=@engineid));");

                    // The Interfaces table is referenced only when the caller says interfaces are
                    // available. Otherwise neither its count nor its term in Elements is emitted.
                    if (interfacesAvailable)
                    {
                        commandBuilder.Append("DECLARE @interfaces INT;SET @interfaces=(SELECT COUNT(1) FROM Interfaces i WITH(NOLOCK) JOIN Nodes n WITH(NOLOCK) ON n.NodeID=i.NodeID WHERE n.EngineID=@engineid OR n.EngineID IN (SELECT EngineID FROM Engines WITH(NOLOCK) WHERE MasterEngineID=@engineid));");
                    }
                }

                commandBuilder.Append("UPDATE Engines SET ");

                if (allowKeepAlive)
                {
                    // KeepAlive comes from the database server's clock, not from the calling
                    // machine.
                    commandBuilder.Append("KeepAlive=GETDATE(),");
                }

                if (updateElements)
                {
                    commandBuilder.Append("Nodes=@nodes,");
                    commandBuilder.Append("Volumes=@volumes,");

                    if (interfacesAvailable)
                    {
                        commandBuilder.Append("Interfaces=@interfaces,");
                    }

                    // Elements is the sum of the counts. For example, 10 nodes, 4 volumes and 20
                    // interfaces give 34, or 14 without interfaces. An empty format argument only
                    // leaves a space before the comma.
                    commandBuilder.AppendFormat("Elements= @nodes+@volumes {0},", interfacesAvailable ? "+@interfaces" : string.Empty);
                    // @engineid is only referenced by the DECLARE statements, so it is added only
                    // with them; the WHERE clause embeds the id directly.
                    command.Parameters.AddWithValue("engineid", engineID);
                }

                foreach (KeyValuePair<string, object> current in values)
                {
                    // Each key is used verbatim as both a column name and a parameter name, so
                    // keys must be Engines columns not already set by the flags above. For
                    // example, key Nodes with updateElements true would assign Nodes twice. Values
                    // always travel as parameters.
                    commandBuilder.AppendFormat("{0}=@{0},", current.Key);
                    command.Parameters.AddWithValue(current.Key, current.Value);
                }

                // remove last , from update
                commandBuilder.Remove(commandBuilder.Length - 1, 1);

                // engineID is an int, so the literal is just its formatted number. Every path has
                // added at least one assignment, so the trailing comma removed above always
                // exists.
                commandBuilder.AppendFormat(" WHERE EngineID={0}", engineID);

                command.CommandText = commandBuilder.ToString();

                // Any exception, including an unknown column from the keys, is logged and turned
                // into 0. A return of 0 therefore covers both a failure and no updated row.
                try
                {
                    return SqlHelper.ExecuteNonQuery(command);
                }
                catch (Exception exc)
                {
                    log.Error("Error when updating Engine info.", exc);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Runs a single parameterized DELETE by EngineID; an id with no row simply affects
        /// nothing.
        /// </summary>
        public static void DeleteEngine(int engineID)
        {
            var cmd = SqlHelper.GetTextCommand(@"DELETE FROM Engines WHERE EngineID = @EngineID");
            cmd.Parameters.Add("@EngineID", SqlDbType.Int, 4).Value = engineID;
            SqlHelper.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// Returns ServerName, EngineID and PropertyValue for each engine that has a property of
        /// the given type. The inner join leaves out engines without one.
        /// </summary>
        public static DataTable GetEngineProperty(string propertyType)
        {
            DataTable dataTable;
            using (var sqlCmd = SqlHelper.GetTextCommand(@"SELECT E.ServerName,E.EngineID,EP.PropertyValue FROM EngineProperties as EP " +
                                                                       @" INNER JOIN Engines as E ON E.EngineID = EP.EngineID WHERE PropertyType=@PropertyType"))
            {
                sqlCmd.Parameters.Add("@PropertyType", SqlDbType.NVarChar).Value = propertyType;
                dataTable = SqlHelper.ExecuteDataTable(sqlCmd);
            }

            return dataTable;
        }

        /// <summary>
        /// Returns every column of every EngineProperties row, for all engines and all types.
        /// </summary>
        public static DataTable GetEngineProperties()
        {
            DataTable dataTable;
            using (var cmd = SqlHelper.GetTextCommand("SELECT * FROM EngineProperties"))
            {
                dataTable = SqlHelper.ExecuteDataTable(cmd);
            }
            return dataTable;
        }

        /// <summary>
        /// Upserts each given property, then for each type in cleanPropertyType deletes this
        /// engine's properties of that type whose names were not given. For example, given A and B
        /// of type T with clean type T, stored A, B and C of type T become A and B with their new
        /// values, and C is deleted. A clean type with no given properties deletes all of that
        /// type.
        /// </summary>
        public static void UpdateEngineProperties(int engineID, IEnumerable<EngineProperty> properties, params string[] cleanPropertyType)
        {
            if(properties == null)
            {
                throw new ArgumentNullException("properties");
            }
            // The connection and transaction are passed to every statement below. If anything
            // throws before Commit, disposing the uncommitted transaction rolls back the upserts
            // and deletes together.
            using(var connection = DatabaseFunctions.CreateConnection())
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var property in properties)
                {
                    UpdateEngineProperty(engineID, property.Name, property.Type, property.Value, connection, transaction);
                }
                // properties is enumerated a second time here, so it should be a collection that
                // yields the same items again.
                var lookup = properties.ToLookup(x => x.Type);
                // With no types passed, the params array is empty and nothing is deleted.
                foreach (var type in cleanPropertyType)
                {
                    string deleteQuery = "DELETE FROM [EngineProperties] WHERE [PropertyType] = @PropertyType AND [EngineID]=@EngineID";
                    var names = lookup[type].Select(x => x.Name).ToList();
                    if (names.Any())
                    {
                        // Adds one numbered parameter per kept name. For example, names A and B
                        // give "NOT IN (@PropertyName0,@PropertyName1)".
                        deleteQuery += " AND [PropertyName] NOT IN (" + String.Join(",", names.Select((x, i) => "@PropertyName" + i)) + ")";
                    }
                    using (var sqlCmd = SqlHelper.GetTextCommand(deleteQuery))
                    {
                        sqlCmd.Parameters.AddWithValue("@EngineID", engineID);
                        // A null entry in cleanPropertyType is matched against rows whose type is
                        // the empty string, not NULL.
                        sqlCmd.Parameters.AddWithValue("@PropertyType", type ?? string.Empty);
                        for (int i = 0; i < names.Count; i++)
                        {
                            sqlCmd.Parameters.AddWithValue("@PropertyName" + i, names[i] ?? string.Empty);
                        }
                        SqlHelper.ExecuteNonQuery(sqlCmd, connection, transaction);
                    }
                    
                }
                transaction.Commit();
                
            }
        }

        /// <summary>
        /// Passes a null connection and transaction, so the statement is not enlisted in any caller
        /// transaction.
        /// </summary>
        public static void UpdateEngineProperty(int engineId, string propertyName, string propertyType, string propertyValue)
        {
            UpdateEngineProperty(engineId, propertyName, propertyType, propertyValue, null, null);
        }

        /// <summary>
        /// Rows are keyed by engine and name only: the UPDATE also rewrites PropertyType, and the
        /// INSERT runs only when no row matched. A null value is stored as SQL NULL, while empty
        /// names or types are rejected before any SQL runs.
        /// </summary>
        private static void UpdateEngineProperty(int engineId, string propertyName, string propertyType, string propertyValue, SqlConnection con, SqlTransaction tran)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            if (string.IsNullOrEmpty(propertyType))
            {
                throw new ArgumentNullException("propertyType");
            }

			using (var sqlCmd = SqlHelper.GetTextCommand(@"UPDATE EngineProperties SET PropertyValue = @PropertyValue, PropertyType=@PropertyType WHERE EngineID = @EngineID AND PropertyName = @PropertyName

IF @@ROWCOUNT = 0 
BEGIN
	INSERT INTO EngineProperties( EngineID, PropertyName, PropertyType, PropertyValue) 
	                      VALUES(@EngineID, @PropertyName, @PropertyType, @PropertyValue)	
END"))
            {
                sqlCmd.Parameters.Add("EngineID", SqlDbType.Int).Value = engineId;
                sqlCmd.Parameters.Add("PropertyName", SqlDbType.NVarChar, 510).Value = propertyName;
                sqlCmd.Parameters.Add("PropertyType", SqlDbType.NVarChar, 510).Value = propertyType;
                sqlCmd.Parameters.Add("PropertyValue", SqlDbType.NVarChar, 510).Value = propertyValue ?? (object) DBNull.Value;
                SqlHelper.ExecuteNonQuery(sqlCmd, con, tran);
            }
        }

        /// <summary>
        /// Gets engine id of the primary engine.
        /// </summary>
        /// <returns>Identifier of the engine or 0 if not found</returns>
        public static int GetPrimaryEngineId()
        {
            // Returns the first Primary row's id, or 0 when no Primary row exists.
            using (var cmd = SqlHelper.GetTextCommand("Select EngineID from Engines WITH(NOLOCK) where ServerType = 'Primary'"))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                if (reader.Read())
                {
                    return DatabaseFunctions.GetInt32(reader, "EngineID");
                }
            }

            return 0;
        }

        /// <summary>
        /// Inserts only when no row with this engine and name exists. Unlike UpdateEngineProperty,
        /// an existing row keeps its old type and value.
        /// </summary>
        public void InsertEngineProperty(int engineId, string propertyName, string propertyType, string propertyValue)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (string.IsNullOrEmpty(propertyType))
            {
                throw new ArgumentNullException("propertyType");
            }

	        using (var sqlCmd = SqlHelper.GetTextCommand(@"IF NOT EXISTS(SELECT 1 FROM EngineProperties WHERE EngineID = @EngineID AND PropertyName = @PropertyName) 
BEGIN
	INSERT INTO EngineProperties( EngineID, PropertyName, PropertyType, PropertyValue) 
	                      VALUES(@EngineID, @PropertyName, @PropertyType, @PropertyValue)	
END"))
                {
                    sqlCmd.Parameters.Add("EngineID", SqlDbType.Int).Value = engineId;
                    sqlCmd.Parameters.Add("PropertyName", SqlDbType.NVarChar, 510).Value = propertyName;
                    sqlCmd.Parameters.Add("PropertyType", SqlDbType.NVarChar, 510).Value = propertyType;
                    sqlCmd.Parameters.Add("PropertyValue", SqlDbType.NVarChar, 510).Value = propertyValue ?? (object) DBNull.Value;
                    SqlHelper.ExecuteNonQuery(sqlCmd);
                }
        }

        /// <summary>
        /// Maps the reader's current row, using column names that must match baseQuery. The 16-bit
        /// interval and limit columns are read through the reader's GetNullableInt16 extension.
        /// </summary>
        private Models.Engine EngineFromReader(IDataReader reader)
        {
            var engine = new Models.Engine()
                             {
                                 EngineID = DatabaseFunctions.GetInt32(reader, "EngineID"),
                                 ServerName = DatabaseFunctions.GetString(reader, "ServerName"),
                                 ServerType = DatabaseFunctions.GetString(reader, "ServerType"),
                                 PrimaryServers = DatabaseFunctions.GetString(reader, "PrimaryServers"),
                                 KeepAlive = DatabaseFunctions.GetNullableDateTime(reader, "KeepAlive"),
                                 FailOverActive = DatabaseFunctions.GetNullableDateTime(reader, "FailOverActive"),
                                 SysLogKeepAlive = DatabaseFunctions.GetNullableDateTime(reader, "SysLogKeepAlive"),
                                 TrapsKeepAlive = DatabaseFunctions.GetNullableDateTime(reader, "TrapsKeepAlive"),
                                 Restart = DatabaseFunctions.GetNullableDateTime(reader, "Restart"),
                                 Elements = DatabaseFunctions.GetNullableInt32(reader, "Elements"),
                                 Nodes = DatabaseFunctions.GetNullableInt32(reader, "Nodes"),
                                 Interfaces = DatabaseFunctions.GetNullableInt32(reader, "Interfaces"),
                                 Volumes = DatabaseFunctions.GetNullableInt32(reader, "Volumes"),
                                 Pollers = DatabaseFunctions.GetNullableInt32(reader, "Pollers"),
                                 MaxPollsPerSecond = reader.GetNullableInt16("MaxPollsPerSecond"),
                                 MaxStatPollsPerSecond = reader.GetNullableInt16("MaxStatPollsPerSecond"),
                                 NodePollInterval = reader.GetNullableInt16("NodePollInterval"),
                                 InterfacePollInterval = reader.GetNullableInt16("InterfacePollInterval"),
                                 VolumePollInterval = reader.GetNullableInt16("VolumePollInterval"),
                                 NodeStatPollInterval = reader.GetNullableInt16("NodeStatPollInterval"),
                                 InterfaceStatPollInterval = reader.GetNullableInt16("InterfaceStatPollInterval"),
                                 VolumeStatPollInterval = reader.GetNullableInt16("VolumeStatPollInterval"),
                                 RediscoveryInterval = reader.GetNullableInt16("RediscoveryInterval"),
                                 LicensedElements = DatabaseFunctions.GetNullableInt32(reader, "LicensedElements"),
                                 SerialNumber = DatabaseFunctions.GetString(reader, "SerialNumber"),
                                 LicenseKey = DatabaseFunctions.GetString(reader, "LicenseKey"),
                                 StartTime = DatabaseFunctions.GetNullableDateTime(reader, "StartTime"),
                                 CompanyName = DatabaseFunctions.GetString(reader, "CompanyName"),
                                 CustomerID = DatabaseFunctions.GetString(reader, "CustomerID"),
                                 Evaluation = DatabaseFunctions.GetString(reader, "Evaluation"),
                                 EvalDaysLeft = reader.GetNullableInt16("EvalDaysLeft"),
                                 PackageName = DatabaseFunctions.GetString(reader, "PackageName"),
                                 EngineVersion = DatabaseFunctions.GetString(reader, "EngineVersion"),
                                 WindowsVersion = DatabaseFunctions.GetString(reader, "WindowsVersion"),
                                 ServicePack = DatabaseFunctions.GetString(reader, "ServicePack"),
                                 AvgCPUUtil = DatabaseFunctions.GetFloat(reader, "AvgCPUUtil"),
                                 MemoryUtil = DatabaseFunctions.GetFloat(reader, "MemoryUtil"),
                                 PollingCompletion = DatabaseFunctions.GetFloat(reader, "PollingCompletion"),
                                 StatPollInterval = DatabaseFunctions.GetNullableInt32(reader, "StatPollInterval"),
                                 BusinessLayerPort = DatabaseFunctions.GetNullableInt32(reader, "BusinessLayerPort"),
                                 FIPSModeEnabled = DatabaseFunctions.GetBoolean(reader, "FIPSModeEnabled"),
                                 MasterEngineID = DatabaseFunctions.GetNullableInt32(reader, "MasterEngineID"),
                                 IsFree = DatabaseFunctions.GetBoolean(reader, "IsFree"),
                             };

            IPAddress ipAddress;
            // Text that does not parse as an address, including a missing value, becomes
            // IPAddress.None instead of throwing.
            engine.IP = IPAddress.TryParse(DatabaseFunctions.GetString(reader, "IP"), out ipAddress) ? ipAddress : IPAddress.None;

            return engine;
        }

        /// <summary>
        /// Reads at most one row, so any further matches are ignored; returns null when the query
        /// yields nothing.
        /// </summary>
        private Models.Engine CommandToSingleEngine(SqlCommand command)
        {
            using (var reader = SqlHelper.ExecuteReader(command))
            {
                if (reader.Read())
                {
                    return EngineFromReader(reader);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the row with this id, or null when none exists.
        /// </summary>
        public Models.Engine GetEngine(int engineId)
        {
            using (var command = SqlHelper.GetTextCommand(baseQuery + " WHERE EngineID=@EngineID"))
            {
                command.Parameters.AddWithValue("@EngineID", engineId);
                return CommandToSingleEngine(command);
            }
        }

        /// <summary>
        /// The JOIN text is appended right after baseQuery's trailing space. When several engines
        /// have this property name and value, only the first row read is returned.
        /// </summary>
        public Models.Engine GetEngineByProperty(string propertyName, string propertyValue)
        {
            using (var command = SqlHelper.GetTextCommand(baseQuery +
                @"JOIN EngineProperties [Property] ON [Property].EngineID = [Engine].EngineID
                    WHERE [Property].PropertyName = @PropertyName
                        AND [Property].PropertyValue = @PropertyValue"))
            {
                command.Parameters.AddWithValue("@PropertyName", propertyName);
                command.Parameters.AddWithValue("@PropertyValue", propertyValue);
                return CommandToSingleEngine(command);
            }
        }

        public Models.Engine GetEngine(string hostName, string ipAddress)
        {
            if (string.IsNullOrEmpty(hostName) && string.IsNullOrEmpty(ipAddress))
            {
                throw new InvalidOperationException("hostName or ipAddress must be specified");
            }

            var conditions = new List<string>();
            var parameters = new List<SqlParameter>();

            if(!string.IsNullOrEmpty(hostName))
            {
                conditions.Add("ServerName = @serverName");
                parameters.Add(new SqlParameter("@serverName", SqlDbType.NVarChar) {Value = hostName});
            }

            // The address is tested with IsNullOrWhiteSpace while the host uses IsNullOrEmpty, so
            // a whitespace-only address adds no condition.
            if (!string.IsNullOrWhiteSpace(ipAddress))
            {
                conditions.Add("IP = @ip");
                parameters.Add(new SqlParameter("@ip", SqlDbType.VarChar) {Value = ipAddress});
            }

            using (var command = SqlHelper.GetTextCommand(baseQuery + " WHERE " + string.Join(" OR ", conditions)))
            {
                command.Parameters.AddRange(parameters.ToArray());
                return CommandToSingleEngine(command);
            }
        }

        /// <summary>
        /// A RemoteCollector row that has a MasterEngineID is replaced by its master's row. This
        /// follows only one hop, and returns null if the master row is gone.
        /// </summary>
        Models.Engine IEngineDAL.GetOrionEngine(int engineId)
        {
            var engine = GetEngine(engineId);

            if (engine != null && string.Equals(engine.ServerType, nonOrionServerType, StringComparison.InvariantCultureIgnoreCase) && engine.MasterEngineID != null)
            {
                engine = GetEngine(engine.MasterEngineID.Value);
            }

            return engine;
        }

        /// <summary>
        /// Unlike the static GetEngines, this includes Hot-Standby rows and returns full models in
        /// reader order.
        /// </summary>
        IEnumerable<Models.Engine> IEngineDAL.GetEngines()
        {
            var engines = new List<Models.Engine>();

            using (var cmd = SqlHelper.GetTextCommand(baseQuery))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    engines.Add(EngineFromReader(reader));
                }
            }

            return engines;
        }

	    /// <summary>
	    /// Being an iterator, the query runs only when enumeration starts and runs again for each
	    /// new enumeration. The reader and command are disposed when enumeration completes or its
	    /// enumerator is disposed.
	    /// </summary>
	    IEnumerable<int> IEngineDAL.GetSlaveEnginesIds(int engineId)
        {
            using (var command = SqlHelper.GetTextCommand("SELECT [EngineID] FROM dbo.Engines WITH(NOLOCK) WHERE [MasterEngineID] = @MasterEngineId"))
            {
                command.Parameters.AddWithValue("@MasterEngineId", engineId);

                using (var reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        var id = DatabaseFunctions.GetInt32(reader, "EngineID");
                        yield return id;
                    }
                }
            }
        }

        /// <summary>
        /// This and the explicit members below forward to the static methods, so callers through
        /// IEngineDAL get the same results and exceptions.
        /// </summary>
        int IEngineDAL.GetMyEngineId()
        {
            return GetMyEngineId();
        }

        int IEngineDAL.GetPrimaryEngineId()
        {
            return GetPrimaryEngineId();
        }

        int IEngineDAL.CreateUpdateEngine(string serverName, string ipAddress)
        {
            return CreateUpdateEngine(serverName, ipAddress);
        }

        /// <summary>
        /// Reaches the static overload that refreshes KeepAlive.
        /// </summary>
        int IEngineDAL.UpdateEngineInfo(int engineID, Dictionary<string, object> values, bool updateElements, bool interfacesAvailable)
        {
            return UpdateEngineInfo(engineID, values, updateElements, interfacesAvailable);
        }

        /// <summary>
        /// keepAliveUpdate is passed on as allowKeepAlive, including the empty-values check it
        /// takes part in.
        /// </summary>
        int IEngineDAL.UpdateEngineInfo(int engineID, Dictionary<string, object> values, bool updateElements, bool interfacesAvailable, bool keepAliveUpdate)
        {
            return UpdateEngineInfo(engineID, values, updateElements, interfacesAvailable, keepAliveUpdate);
        }

        void IEngineDAL.UpdateEngineProperty(int engineId, string propertyName, string propertyType, string propertyValue)
        {
            UpdateEngineProperty(engineId, propertyName, propertyType, propertyValue);
        }

        /// <summary>
        /// Returns the first matching PropertyValue for this engine and name, or null when no row
        /// exists.
        /// </summary>
        public string GetEnginePropertyValue(int engineId, string propertyName)
        {
            using (var command = SqlHelper.GetTextCommand(@"SELECT PropertyValue
                FROM EngineProperties
                WHERE EngineID = @EngineID AND PropertyName = @PropertyName"))
            {
                command.Parameters.AddWithValue("@EngineID", engineId);
                command.Parameters.AddWithValue("@PropertyName", propertyName);
                using (var reader = SqlHelper.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        return DatabaseFunctions.GetString(reader, "PropertyValue");
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts a row with only name and type, leaving other columns to their defaults.
        /// SCOPE_IDENTITY returns a decimal, which Convert.ToInt32 turns into the new id; existing
        /// names are not checked here.
        /// </summary>
        public int CreateEngine(string serverName, string serverType)
        {
            using (var command = SqlHelper.GetTextCommand(@"INSERT INTO [Engines] (ServerName, ServerType)
                            VALUES (@ServerName, @ServerType)
                            SELECT SCOPE_IDENTITY()"))
            {
                command.Parameters.AddWithValue("@ServerName", serverName);
                command.Parameters.AddWithValue("@ServerType", serverType);
                return Convert.ToInt32(SqlHelper.ExecuteScalar(command));
            }
        }

        /// <summary>
        /// Returns name and type for every engine row, Hot-Standby ones included, with no filter.
        /// </summary>
        public static DataTable GetEngineList()
        {
            using (var cmd = SqlHelper.GetTextCommand("SELECT ServerName, ServerType FROM Engines"))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }
    }
}
