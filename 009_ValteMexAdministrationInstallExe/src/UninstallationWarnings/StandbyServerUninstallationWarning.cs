/*
 * Warns before uninstalling a server that the detector reports as high availability, when the
 * database still lists this host name in an HA pool. GetMessage returns the pool warning when
 * membership is confirmed. It also returns that warning when the database cannot be reached or the
 * connection string is invalid, so an unknown state is reported as pool membership. Any other
 * failure is logged and gives null, as does a server that is not HA or not in a pool.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Exceptions;


namespace ValteMex.Administration.InstallExecutor.UninstallationWarnings
{
    public class StandbyServerUninstallationWarning : IUninstallationWarning
    {
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly ILogger logger;

        public StandbyServerUninstallationWarning(IOrionServerTypeDetector orionServerTypeDetector,
            IHostConfiguration hostConfiguration, IOrionDbDataProvider orionDbDataProvider,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.orionServerTypeDetector = orionServerTypeDetector;
            this.hostConfiguration = hostConfiguration;
            this.orionDbDataProvider = orionDbDataProvider;
            this.logger = loggerFactory.Create(this);
        }

        public string GetMessage()
        {
            try
            {
                if (IsStandby())
                {
                    // Queried only for HA servers, using the host name from the local host
                    // configuration.
                    var isInHaPool = orionDbDataProvider.IsInHaPool(hostConfiguration.HostName);
                    logger.Info($"Checking if the current server is part of HA pool: {isInHaPool}");
                    if (isInHaPool)
                    {
                        return "This server is part of an existing high availability pool. If you continue with the uninstallation, " +
                               "the pool will be removed. Make sure the pool is disabled before you continue.";
                    }
                }
            }
            catch (Exception e) when (e is SqlException || e is InvalidConnectionStringException)
            {
                // The returned text is the same as for confirmed membership. Only the log shows
                // that the check itself failed.
                logger.Error("Error during checking if server is a part of high availability pool", e);
                return "This server is part of an existing high availability pool. If you continue with the uninstallation, " +
                       "the pool will be removed. Make sure the pool is disabled before you continue.";
            }
            catch (Exception e)
            {
                // Other exceptions, including one from the type detector, are logged and fall
                // through to return null.
                logger.Error("Error during checking if server is a part of high availability pool", e);
            }

            return null;
        }

        private bool IsStandby()
        {
            // True when the detected server type has its IsHa flag set.
            return orionServerTypeDetector.GetOrionServerType().IsHa;
        }
    }
}
