/*
 * Reads and updates this host's record through IOrionServerDAL, always keyed by the host name from
 * hostConfiguration. Refresh looks up the server id and caches it in LocalOrionServerId, falling
 * back to 0 on any error. UpdateKeepAliveAndCheck writes the local keepalive and application
 * version, then reports whether the DAL returned a host with a strictly newer version.
 * GetMyVersionFromDb parses the version stored for this host.
 */
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using System;

namespace ValteMex.Administration.Orion
{
    internal class Engines : IEngines
    {
        private static readonly Log log = new Log();
        private readonly IOrionServerDAL orionServerDal;
        private readonly Administration.Contract.IHostConfiguration hostConfiguration;

        /// <summary>
        /// Set only by Refresh; it stays 0 before the first Refresh or after a failed lookup.
        /// </summary>
        public int LocalOrionServerId { get; private set; }

        public Engines(IOrionServerDAL orionServerDal, Administration.Contract.IHostConfiguration hostConfiguration)
        {
            this.orionServerDal = orionServerDal;
            this.hostConfiguration = hostConfiguration;
        }

        public void Refresh()
        {
            log.Debug("Refresh called");
            var localMachine = hostConfiguration.HostName;

            try
            {
                LocalOrionServerId = orionServerDal.GetOrionServerId(localMachine);
            }
            catch (Exception ex)
            {
                // Resetting to 0 lets callers treat a failed lookup like an unregistered host; the
                // error is logged only at trace level.
                LocalOrionServerId = 0;
                log.TraceFormat("Error getting OrionServerId for machine '{0}'\n{1}", localMachine, ex);
            }
        }

        public bool UpdateKeepAliveAndCheck(out string hostName)
        {
            hostName = null;
            var localMachine = hostConfiguration.HostName;
            var localVersion = hostConfiguration.AppVersion;

            try
            {
                // A false return is turned into an exception so it reaches the same error log as
                // DAL exceptions and the method returns false.
                if (!orionServerDal.UpdateKeepAlive(localMachine, localVersion.ToString(), out var serverInfo))
                {
                    throw new Exception("Unable to update keepalive & version");
                }

                if (serverInfo != null && Version.TryParse(serverInfo.Item2, out var version) && version != null && version > localVersion)
                {
                    log.InfoFormat("Detected administration service on main poller '{0}' with version ({1}). Local administration service version is ({2}).", serverInfo.Item1, version, localVersion);
                    hostName = serverInfo.Item1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error updating OrionServers for machine '{0}'\n{1}", localMachine, ex);
            }

            return false;
        }

        public Version GetMyVersionFromDb()
        {
            var versionString = orionServerDal.GetVersion(hostConfiguration.HostName);
            if (Version.TryParse(versionString, out var version))
            {
                return version;
            }

            // Returns null when parsing fails; exceptions from GetVersion are not caught here.
            log.WarnFormat("Cannot parse version from string '{0}'", versionString);
            return null;
        }
    }
}
