/*
 * Reads installed module names and versions from the information service on a given remote server,
 * using a system connection opened to that address. Any failure, including a malformed version
 * string, is logged as an error and yields null rather than an empty list, with no registry or
 * default fallback. A second query, keyed by engine ID, reads Orion.ModuleGlobal over the local
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.InformationService.InformationServiceClient;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Implementation of <see cref="IModulesInfoProvider"/> for getting modules info on a remote server.
    /// Uses SWIS.
    /// </summary> 
    internal class RemoteModulesInfoProvider : IModulesInfoProvider
    {
        private static readonly Log log = new Log();

        private readonly string remoteServer;

        /// <summary>
        /// Accepts either an engine IP address or a website server name, since the factory passes
        /// both.
        /// </summary>
        public RemoteModulesInfoProvider(string ipAddress)
        {
            remoteServer = ipAddress;
        }

        public IEnumerable<ModuleInfo> GetInstalledModulesInfo()
        {
            IEnumerable<ModuleInfo> installedModulesInfo = null;

            try
            {
                // ToArray runs the lazy query here, so errors are caught by this try instead of
                // escaping during later enumeration.
                installedModulesInfo = GetModulesInfoFromSwis(remoteServer).ToArray();
            }
            catch (Exception ex)
            {
                log.Error(@"Error while getting list of installed modules.", ex);
            }

            // Callers must handle null, which is returned whenever the query fails.
            return installedModulesInfo;
        }

        private static IEnumerable<ModuleInfo> GetModulesInfoFromSwis(string remoteServer)
        {
            const string swql = @"SELECT Name, Version FROM Orion.Module";

            using (var swis = InformationServiceConnectionProvider.CreateSystemConnectionV3(remoteServer))
            {
                using (var command = new InformationServiceCommand(swql, swis))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position, with 0 as Name and 1 as Version,
                            // matching the SELECT order.
                            yield return new ModuleInfo
                            {
                                ModuleName = reader[0] as string,
                                Version = new Version(reader[1] as string)
                            };

                        }
                    }
                }
            }
        }

        private static IEnumerable<ModuleInfo> GetModulesInfoFromSwisByEngineId(int engineId)
        {
            // EngineID is an int formatted into the SWQL text, so the query selects only that
            // engine's module rows.
            string swql = string.Format(@"SELECT Name, Version FROM Orion.ModuleGlobal WHERE EngineID={0}", engineId);

            using (var swis = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            {
                using (var command = new InformationServiceCommand(swql, swis))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            yield return new ModuleInfo
                            {
                                ModuleName = reader[0] as string,
                                Version = new Version(reader[1] as string)
                            };

                        }
                    }
                }
            }
        }
    }
}
