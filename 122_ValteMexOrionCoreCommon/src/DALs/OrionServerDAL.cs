/*
 * Reads and writes rows of the OrionServers table, looked up mostly by host name. Most methods
 * build a text command through SqlHelper, bind typed parameters, and turn the first row or the
 * affected-row count into the result. GetOrionServerFQDN is the exception: it runs on a connection
 * the caller supplies. The server type is stored as the enum member's name and parsed back with
 * Enum.TryParse. InsertOrUpdate sends one batch that updates by ID, then by host name, then
 * inserts, and writes the resulting ID and keep-alive time back onto the object passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.DALs.Query;
using ValteMex.Orion.Core.Common.DALs.Util;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class OrionServerDAL : IOrionServerDAL
	{
		/// <summary>
		/// Returns 0 when no row has this host name; if several rows share it, the first row the
		/// reader yields is used.
		/// </summary>
		public int GetOrionServerId(string hostName)
		{
			const string sqlQuery = @"
SELECT OrionServerID 
FROM OrionServers WITH(NOLOCK) 
WHERE HostName = @hostName";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
			{
				cmd.Parameters.Add("@hostName", SqlDbType.NVarChar).Value = hostName;
				using (var reader = SqlHelper.ExecuteReader(cmd))
				{
					return reader.Read() ? reader.GetInt32("OrionServerID") : 0;
				}
			}
		}

        /// <summary>
        /// Gets FQDN for given server name
        /// </summary>
        /// <param name="hostName">Name of server</param>
        /// <param name="connection">Open Database Connection</param>
        /// <returns>Returns FQDN for given name</returns>
	    public string GetOrionServerFQDN(string hostName, IDbConnection connection)
	    {
            // The connection is neither opened nor closed here; its lifetime stays with the
            // caller.
            if (connection == null)
                throw new ArgumentNullException("connection");

	        using(var cmd = connection.CreateCommand())
	        {
	            // The FQDN column is checked first, so the lookup also runs on schemas without it.
	            // The inner SELECT is built as a string for sp_executesql, so the batch never
	            // names the column directly. Without the column, the ELSE branch yields one row
	            // whose FQDN is NULL.
	            cmd.CommandText = @"IF EXISTS( SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE [TABLE_NAME] = 'OrionServers' AND  [COLUMN_NAME] = 'FQDN')
                                 BEGIN
                                    DECLARE @ParmDefinition nvarchar(500); 
                                    DECLARE @SQLString nvarchar(500);
                                    SET @ParmDefinition = N'@hostName nvarchar(250)'  
                                    SET @SQLString = 'SELECT [FQDN] FROM [dbo].[OrionServers] WITH(NOLOCK) WHERE [HostName]=@hostName'
                                    EXECUTE sp_executesql @SQLString, @ParmDefinition, @hostName=@hostName
                                 END
                                 ELSE
                                    SELECT NULL AS FQDN";

	            // This outer parameter is forwarded to sp_executesql as its inner @hostName.
	            cmd.Parameters.Add(new SqlParameter("hostName", hostName));

	            // String.Empty comes back only when the FQDN column exists and no row matches the
	            // host; without the column, a row is always read.
	            using (var reader = cmd.ExecuteReader())
	            {
                    // no matter what we won't get two records
	                return reader.Read() ? reader.GetString("FQDN") : String.Empty;
	            }
	        }
	    }

	    // inserts a server if it doesn't exist and return true if it was inserted
		public bool InsertIfNotExists(string hostName, OrionServerType serverType)
		{
			// Delegates with no FQDN, which the overload stores as NULL.
			return InsertIfNotExists(hostName, serverType, null);
		}

		// inserts a server if it doesn't exist and return true if it was inserted
		public bool InsertIfNotExists(string hostName, OrionServerType serverType, string fQDN)
		{
			// The existence check and the insert run in one batch with NodeID always NULL. When
			// the host already exists no statement changes rows, so the count is not 1 and the
			// method returns false.
			const string sqlInsert = @" IF NOT (EXISTS (SELECT [HostName] FROM [dbo].[OrionServers] WHERE [HostName]=@hostName))
                                  BEGIN
                                     INSERT INTO [dbo].[OrionServers]([ServerType], [HostName], [FQDN] , [NodeID]) VALUES (@serverType, @hostName, @fqdn, NULL)
                                  END";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlInsert))
			{
				cmd.Parameters.Add("@hostName", SqlDbType.NVarChar).Value = hostName;
				// Stored as the enum member's name, for example MainPoller becomes "MainPoller";
				// GetServerType and FromReader parse it back.
				cmd.Parameters.Add("@serverType", SqlDbType.NVarChar).Value = serverType.ToString();
				// A null FQDN and an empty one are both saved as NULL.
				cmd.Parameters.Add("@fqdn", SqlDbType.NVarChar).Value = string.IsNullOrEmpty(fQDN) ? DBNull.Value : fQDN;
				return SqlHelper.ExecuteNonQuery(cmd) == 1;
			}
		}

		// This method updates swa keepalive
		// true returned if information about main poller version was found
		// mainPollerInfo - <hostname, version> of main poller
		public bool UpdateKeepAlive(string hostName, string version, out Tuple<string, string> mainPollerInfo)
		{
		    // Stays null unless a main poller row is found.
		    mainPollerInfo = null;

			// First the caller's host gets a fresh UTC keep-alive and its version; then one server
			// of type MainPoller is picked whose host name also appears in Engines with ServerType
			// 'Primary'. TOP 1 has no ORDER BY, so when several match, which one is picked is not
			// fixed.
			const string sqlQuery = @"
UPDATE [OrionServers] SET [SWAKeepAlive] = GETUTCDATE(), [SWAVersion] = @version WHERE [HostName] = @hostName
SELECT TOP 1 s.[HostName] AS [hostName], s.[SWAVersion] AS [version] FROM [OrionServers] s WITH(NOLOCK) 
JOIN [Engines] e WITH(NOLOCK) ON s.[Hostname] = e.[ServerName] WHERE s.[ServerType] = @serverType AND e.[ServerType] = 'Primary'";
			using (var command = SqlHelper.GetTextCommand(sqlQuery))
			{
                command.Parameters.Add("@hostName", SqlDbType.NVarChar).Value = hostName;
                command.Parameters.Add("@version", SqlDbType.VarChar).Value = version;
			    command.Parameters.Add("@serverType", SqlDbType.NVarChar).Value =
			        OrionServerType.MainPoller.ToString();

				using (var reader = SqlHelper.ExecuteReader(command))
				{
				    // The body returns on the first row, so the loop acts as a single if.
				    while (reader.Read())
				    {
				        mainPollerInfo = new Tuple<string, string>(reader.GetString("hostName"),
				            reader.GetString("version"));
				        return true;
				    }
				}
			}

		    // The keep-alive update's row count is never checked, so false only means no main
		    // poller was found, not that hostName is unknown.
		    return false;
		}

		/// <summary>
		/// Maps the first row of the builder's ID query with FromReader, or returns null when there
		/// is none.
		/// </summary>
		public OrionServer GetOrionServerByID(int id)
		{
			var builder = new OrionServersQueryBuilder().ByID(id);
			using (var command = builder.GetCommand())
				using (var reader = SqlHelper.ExecuteReader(command))
				{
					var first = reader.ReadAll().FirstOrDefault();
					return first != null ? FromReader(first) : null;
				}
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException if the same OrionServerID is read twice.
		/// </summary>
		public Dictionary<int, string> GetOrionServerNames()
		{
			var dictionary = new Dictionary<int, string>();
        	
			const string sqlQuery = @"
SELECT OrionServerID, HostName as ServerName 
FROM OrionServers";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
			{
				using (var reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						dictionary.Add( reader.GetInt32("OrionServerID"),  reader.GetString("ServerName"));
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Returns null when the host has no row.
		/// </summary>
		public string GetVersion(string hostName)
		{
			const string sqlQuery = @"SELECT [SWAVersion] 
FROM OrionServers WITH(NOLOCK) 
WHERE HostName = @hostName";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
			{
				cmd.Parameters.Add("@hostName", SqlDbType.NVarChar).Value = hostName;
				using (var reader = SqlHelper.ExecuteReader(cmd))
				{
					return reader.Read() ? reader.GetString("SWAVersion") : null;
				}
			}
		}

		/// <summary>
		/// Returns null both for an unknown host and for a stored value Enum.TryParse rejects. The
		/// parse is case-sensitive and also accepts numeric strings.
		/// </summary>
		public OrionServerType? GetServerType(string hostName)
		{
			const string sqlQuery = @"SELECT [ServerType] 
FROM OrionServers WITH(NOLOCK) 
WHERE HostName = @hostName";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
			{
				cmd.Parameters.Add("@hostName", SqlDbType.NVarChar).Value = hostName;
				using (var reader = SqlHelper.ExecuteReader(cmd))
				{
				    if (!reader.Read())
				        return null;

				    OrionServerType result;
				    var value = reader.GetString("ServerType");
                    return Enum.TryParse(value, out result) ? result : null;
				}
			}
		}

        public bool UpdateServerType(string hostName, OrionServerType serverType)
        {
            // The <> condition skips a row that already has this type. So false means the host is
            // unknown, the type is unchanged, or more than one row changed.
            const string sqlQuery = "UPDATE [OrionServers] SET [ServerType] = @serverType WHERE [HostName] = @hostName AND [ServerType] <> @serverType";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
            {
                cmd.Parameters.Add("@hostName", SqlDbType.NVarChar).Value = hostName;
                cmd.Parameters.Add("@serverType", SqlDbType.NVarChar).Value = serverType.ToString();

                return SqlHelper.ExecuteNonQuery(cmd) == 1;

            }
        }

		/// <summary>
		/// Removes servers whose host name equals the engine's ServerName. The result is true only
		/// when exactly one row went; when several are deleted it still reports false.
		/// </summary>
		public bool DeleteOrionServerByEngineId(int engineId)
		{
			const string sqlQuery = @"DELETE FROM [OrionServers] WHERE [HostName] IN (SELECT [ServerName] FROM [Engines] WHERE [EngineID] = @EngineID)";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
			{
				cmd.Parameters.Add("@EngineID", SqlDbType.Int, 4).Value = engineId;
				return SqlHelper.ExecuteNonQuery(cmd) == 1;
			}
		}

		public OrionServer GetOrionServerByHostName(string hostName)
		{
			var builder = new OrionServersQueryBuilder().ByHostName(hostName);
			using (var command = builder.GetCommand())
				using (var reader = SqlHelper.ExecuteReader(command))
				{
					var first = reader.ReadAll().FirstOrDefault();
					return first != null ? FromReader(first) : null;
				}
		}

		/// <summary>
		/// Columns are read by position: 0 ID, 1 HostName, 2 FQDN, 3 Version, 4 ServerType. Every
		/// query passed in must keep that order. A type string that fails to parse leaves
		/// ServerType at the enum's default. KeepAlive is not filled here.
		/// </summary>
		private OrionServer FromReader(IDataReader reader)
		{
			var result = new OrionServer
			{
				ID = DatabaseFunctions.GetInt32(reader, 0),
				HostName = DatabaseFunctions.GetString(reader, 1),
				FQDN = DatabaseFunctions.GetString(reader, 2),
				Version = DatabaseFunctions.GetString(reader, 3),
			};
			OrionServerType type;
			if (Enum.TryParse(DatabaseFunctions.GetString(reader, 4), out type))
				result.ServerType = type;
			return result;
		}

		public OrionServer InsertOrUpdate(OrionServer orionServer)
		{
			const string sqlQuery = @"DECLARE @output TABLE ([ID] int NOT NULL)
DECLARE @dt DATETIME
IF NOT @id IS NULL BEGIN
    UPDATE OrionServers SET [HostName] = @hostName, [ServerType] = @serverType, [SWAVersion] = @version, [FQDN] = @fqdn OUTPUT INSERTED.[OrionServerID] INTO @output WHERE [OrionServerID] = @id ;
END 
IF @@ROWCOUNT = 0 BEGIN
    UPDATE OrionServers SET [ServerType] = @serverType, [SWAVersion] = @version, [FQDN] = @fqdn OUTPUT INSERTED.[OrionServerID] INTO @output WHERE [HostName] = @hostName
    IF @@ROWCOUNT = 0 BEGIN
        INSERT INTO OrionServers ([HostName], [ServerType], [SWAVersion], [FQDN]) OUTPUT INSERTED.[OrionServerID] INTO @output VALUES (@hostName, @serverType, @version, @fqdn)  
    END
END
SELECT @id = [ID] FROM @output
IF @updateKeepAlive = 1 BEGIN
    SELECT @dt = GETUTCDATE()
    UPDATE OrionServers SET SWAKeepAlive = @dt WHERE OrionServerID = @id
END
SELECT @id AS [ID], @dt AS [KeepAlive]
";
			using (var command = SqlHelper.GetTextCommand(sqlQuery))
			{
				command.Parameters.Add("id", SqlDbType.Int).Value = orionServer.ID == null ? DBNull.Value : orionServer.ID;
				command.Parameters.Add("@hostName", SqlDbType.NVarChar).Value = orionServer.HostName == null ? DBNull.Value : orionServer.HostName;
				command.Parameters.Add("@serverType", SqlDbType.NVarChar).Value = orionServer.ServerType.ToString();
				command.Parameters.Add("@version", SqlDbType.NVarChar).Value = orionServer.Version == null ? "0.0.0.0" : orionServer.Version;
				command.Parameters.Add("@fqdn", SqlDbType.NVarChar).Value = orionServer.FQDN == null ? DBNull.Value : orionServer.FQDN;
				command.Parameters.Add("@updateKeepAlive", SqlDbType.Bit).Value = orionServer.UpdateKeepAlive;

				// Only the final SELECT yields rows, since the OUTPUT INTO and assignment
				// statements return none, so First reads that single row.
				using (var reader = SqlHelper.ExecuteReader(command).ReadAll().First())
				{
					// Cleared so a later save of the same object does not stamp the keep-alive
					// again unless the caller sets it anew.
					orionServer.UpdateKeepAlive = false;
					orionServer.ID = DatabaseFunctions.GetInt32(reader, 0);
					orionServer.KeepAlive = DatabaseFunctions.GetNullableDateTime(reader, 1);
					// DATETIME values come back with Unspecified kind; the value came from
					// GETUTCDATE, so it is marked as UTC.
					if (orionServer.KeepAlive.HasValue)
						orionServer.KeepAlive = DateTime.SpecifyKind(orionServer.KeepAlive.Value, DateTimeKind.Utc);
				}
			}

			return orionServer;
		}

		/// <summary>
		/// Maps the first row of the builder's engine-joined query, or returns null when it yields
		/// none.
		/// </summary>
		public OrionServer GetPrimaryOrionServer()
		{
			using (var command = new OrionServersQueryBuilder(1).JoinWithEngines().GetCommand())
				using (var reader = SqlHelper.ExecuteReader(command))
				{
					var first = reader.ReadAll().FirstOrDefault();
					return first != null ? FromReader(first) : null;
				}
		}
	}
}
