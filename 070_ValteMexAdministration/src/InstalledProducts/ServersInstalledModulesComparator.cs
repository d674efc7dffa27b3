/*
 * Decides whether any server lags behind the main poller. It reads one database row per host,
 * deserializes that host's installed-module JSON and records the host's server type and version in
 * instance dictionaries. It then compares the other servers' versions with the main poller's, and
 * after that each main-poller module with the copy on every other server. IsFreePoller and
 * HasServersToUpdate read the dictionaries that GetInstalledModulesOnAllServers fills, so that
 * method must run first within each call.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.ModulesInfo;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.Parser;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Log = ValteMex.Logging.Log;

namespace ValteMex.Administration.InstalledProducts
{
    public class ServersInstalledModulesComparator : IServersInstalledModulesComparator
    {
        private readonly ISqlDatabase sqlDatabase;
        private readonly JsonSerializerWrapper jsonWrapper;
        private readonly ValteMex.Administration.Contract.Logger.ILogger logger;
        /// <summary>
        /// Filled host by host on each read; serverVersions is cleared at the start of every read,
        /// while serverTypes entries are only overwritten per host.
        /// </summary>
        private readonly Dictionary<string, Contract.ObjectModel.OrionServerType> serverTypes = new Dictionary<string, Contract.ObjectModel.OrionServerType>();
        private readonly Dictionary<string, Version> serverVersions = new Dictionary<string, Version>();
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;

        public ServersInstalledModulesComparator(ISqlDatabase sqlDatabase, IMainPollerHostNameProvider mainPollerHostNameProvider, Func<Type, ValteMex.Administration.Contract.Logger.ILogger> loggerFactory)
        {
            Contract.Utils.Require.NotNull(sqlDatabase, "sqlDatabase");
            Contract.Utils.Require.NotNull(mainPollerHostNameProvider, "mainPollerHostNameProvider");
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.sqlDatabase = sqlDatabase;
            jsonWrapper = new JsonSerializerWrapper(loggerFactory);
            logger = loggerFactory(GetType());
        }

        public bool IsAnyServerHasNotUpdatedModules()
        {
            var installedModulesOnServers = GetInstalledModulesOnAllServers();
            // A null result means reading or parsing failed and has already been logged; it is
            // reported as nothing to update.
            if (installedModulesOnServers == null)
            {
                return false;
            }

            try
            {
                var mainPollerHostName = mainPollerHostNameProvider.GetMainPollerHostName();
                // Any version difference between the main poller and another server ends the check
                // before modules are compared. The log lists each differing host with its version,
                // plus the main poller's version, or an empty value when it has none.
                if (HasServersToUpdate(mainPollerHostName, out var serversToUpdate))
                {
                    logger.Debug("Servers version " + string.Join(", ", serversToUpdate.Select(s => $"{s.Key} ({s.Value})")) + " " +
                    $"is other than on main poller {mainPollerHostName} ({(serverVersions.TryGetValue(mainPollerHostName, out var mainPollerVersion) ? mainPollerVersion : null)})");
                    return true;
                }
                // If the main poller host has no row, this indexer throws KeyNotFoundException,
                // which the catch below turns into false. The main poller entry is then removed so
                // that the loops compare only the other servers.
                var mainPollerInstalledModules = installedModulesOnServers[mainPollerHostName].ToArrayIfNeeded();
                installedModulesOnServers.Remove(mainPollerHostName);

                // Returns true at the first main-poller module that is missing from another server
                // or older there; a server holding a newer module than the main poller does not
                // count.
                foreach (var moduleOnMp in mainPollerInstalledModules)
                {
                    foreach (var serverModules in installedModulesOnServers)
                    {
                        // Modules match by short name, ignoring case; when a server lists a short
                        // name twice, the first one in short-name order is used.
                        var installedModuleOnServer = serverModules.Value.FirstOrDefault(m => 
                            m.ShortName.EqualsIgnoreCase(moduleOnMp.ShortName));
                        
                        if (installedModuleOnServer == null)
                        {
                            // A missing module is tolerated on free pollers, and a missing DPAIM
                            // module is tolerated on every server; any other missing module means
                            // an update is needed.
                            if (IsFreePoller(serverModules.Key))
                            {
                                logger.Debug("Module: " + moduleOnMp.Name + " was not found on server : " + serverModules.Key + ", server is Free Poller");
                                continue;
                            }
                            
                            if (moduleOnMp.ShortName.EqualsIgnoreCase("DPAIM"))
                            {
                                logger.Debug("Module: DPAIM can be installed on main poller only. Skipping it.");
                                continue;
                            }

                            logger.Debug("Module: " + moduleOnMp.Name + " does not exists on server : " + serverModules.Key + ", but installed on main poller");
                            return true;
                        }

                        // Compared as parsed versions, so "2.10" is newer than "2.9"; a malformed
                        // version string throws, and the catch then returns false.
                        if (Version.Parse(installedModuleOnServer.Version) < Version.Parse(moduleOnMp.Version))
                        {
                            logger.Debug("Module: " + installedModuleOnServer.Name + "-" + installedModuleOnServer.Version + " on server: " + serverModules.Key +
                                         "is other then on main poller. Version on MP: " + moduleOnMp.Version);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error while comparing installed modules on orion servers", ex);
            }

            return false;
        }

        private IDictionary<string, IEnumerable<InstalledModuleInfo>> GetInstalledModulesOnAllServers()
        {
            var installedModulesOnServers = new Dictionary<string, IEnumerable<InstalledModuleInfo>>();
            serverVersions.Clear();
            try
            {
                foreach (var installedModules in GetInstalledModulesFromDatabase())
                {
                    // OrderBy is deferred, so the sort runs only when these modules are enumerated
                    // later.
                    installedModulesOnServers[installedModules.HostName] = 
                        ConvertJsonToModulesInfo(installedModules.InstalledModulesJson).OrderBy(i => i.ShortName);

                    // Server type parsing ignores case. An unknown type name or an unparseable
                    // version throws, and the whole read then returns null, not a partial result.
                    serverTypes[installedModules.HostName] = (Contract.ObjectModel.OrionServerType)Enum.Parse(typeof(Contract.ObjectModel.OrionServerType), installedModules.ServerType, ignoreCase: true);
                    
                    serverVersions[installedModules.HostName] = new Version(installedModules.ObservabilityVersion);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error while getting installed modules", ex);
                return null;
            }

            return installedModulesOnServers;
        }

        private IEnumerable<ServerInstalledModulesInfo> GetInstalledModulesFromDatabase()
        {
            return sqlDatabase.Read(new GetInstalledModulesSqlQuery());
        }

        private IEnumerable<InstalledModuleInfo> ConvertJsonToModulesInfo(string json)
        {
            using (var reader = new System.IO.StringReader(json))
            {
                return jsonWrapper.Deserialize<IEnumerable<InstalledModuleInfo>>(reader);
            }
        }

        private bool IsFreePoller(string hostName)
        {
            return serverTypes.TryGetValue(hostName, out var type) && type == Contract.ObjectModel.OrionServerType.FreePoller;
        }

        /// <summary>
        /// Returns an empty list when the compared host has no recorded version, and otherwise a
        /// lazy filter over serverVersions. Example: with versions mp 1.2, a 1.2 and b 1.3,
        /// comparing against mp yields only b, so the method returns true.
        /// </summary>
        private bool HasServersToUpdate(string hostToCompare, out IEnumerable<KeyValuePair<string, Version>> serversToUpdate)
        {
            var getVersionResult = serverVersions.TryGetValue(hostToCompare, out var hostVersion);

            serversToUpdate = !getVersionResult
                ? new List<KeyValuePair<string, Version>>()
                : serverVersions.Where(s => s.Key != hostToCompare && !hostVersion.Equals(s.Value));
            
            return serversToUpdate.Any();
        }
    }
}
