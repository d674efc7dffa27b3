/*
 * Looks up this machine's server id in the OrionServers table by host name and caches it in
 * serverId. Zero means both "not loaded yet" and "not found". A failed or empty lookup is
 * therefore repeated, and logged as an error, on every call until a nonzero id is read.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Data.SQL;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public class EngineIdProvider : IEngineIdProvider
    {
        private int serverId;
        private readonly ILogger log;

        public EngineIdProvider(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            log = loggerFactory(GetType());
        }

        public int GetOrionServerId()
        {
            if (serverId == 0)
            {
                serverId = ServerId;
                if (serverId == 0)
                {
                    log.Error("No server found for " + Environment.MachineName);
                }
                else
                {
                    log.Info($"Server id for {Environment.MachineName} is {serverId}");
                }
            }

            return serverId;
        }

        /// <summary>
        /// Returns the id from the first matching row. If there is no row, or the query throws, it
        /// returns 0; the exception is logged.
        /// </summary>
        private int ServerId
        {
            get
            {
                try
                {
                    using (var cmd = SqlHelper.GetTextCommand("Select OrionServerID from OrionServers WITH(NOLOCK) where HostName = @HostName"))
                    {
                        // The host name is passed as a typed NVarChar parameter rather than joined
                        // into the SQL text.
                        cmd.Parameters.Add("@HostName", System.Data.SqlDbType.NVarChar).Value = Environment.MachineName;
                        using (var dr = SqlHelper.ExecuteReader(cmd))
                        {
                            if (dr.Read())
                            {
                                return DatabaseFunctions.GetInt32(dr, "OrionServerID");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"GetServerId: {ex}");
                }

                return 0;
            }
        }
    }
}
