/*
 * Produces the uninstallation warning shown when this server is a main poller that still has
 * scalability engines connected, or null when no warning applies. GetMessage checks the server
 * type first and only then reads the engine count, so the count is never queried on a scalability
 * engine. Database and connection string failures count as a reason to warn. Any other failure is
 * logged and gives no warning.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Exceptions;


namespace ValteMex.Administration.InstallExecutor.UninstallationWarnings
{
    public class MainPollerWithScalabilityEngineUninstallationWarning : IUninstallationWarning
    {
        private readonly IScalabilityEnginesCountProvider scalabilityEnginesCountProvider;
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        private readonly ILogger logger;

        /// <summary>
        /// Returned both when engines are found and when the count could not be read from the
        /// database.
        /// </summary>
        private readonly string scalabilityEngineConnectionMessage = "Does your ValteMex Platform deployment include scalability engines (additional polling engines, additional web servers, or high availability servers)? If so, ValteMex recommends that you cancel this process and uninstall all scalability engines first.";

        public MainPollerWithScalabilityEngineUninstallationWarning(IScalabilityEnginesCountProvider scalabilityEnginesCountProvider, IOrionServerTypeDetector orionServerTypeDetector,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(scalabilityEnginesCountProvider, nameof(scalabilityEnginesCountProvider));
            Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.scalabilityEnginesCountProvider = scalabilityEnginesCountProvider;
            this.orionServerTypeDetector = orionServerTypeDetector;
            this.logger = loggerFactory.Create(this);
        }

        public string GetMessage()
        {
            try
            {
                // The order matters: on a scalability engine, HasAnyScalabilityEngine is not
                // called at all.
                if (IsMainPoller() && HasAnyScalabilityEngine())
                {
                    return scalabilityEngineConnectionMessage;
                }
            }
            catch (Exception e) when (e is SqlException || e is InvalidConnectionStringException)
            {
                // A SqlException or InvalidConnectionStringException leaves the count unknown, so
                // the warning is returned rather than hidden. Only the exception message is logged
                // here, not the exception itself.
                logger.Error("Error during getting number of connected Scalability Engines to Main Poller " + e.Message);
                return scalabilityEngineConnectionMessage;
            }
            catch (Exception e)
            {
                // Any other exception, including one from the server type detector, is logged and
                // falls through to return null.
                logger.Error("Exception was thrown during getting number of connected Scalability Engines to Main Poller.", e);
            }

            return null;
        }

        private bool HasAnyScalabilityEngine()
        {
            var setCount = scalabilityEnginesCountProvider.GetNumberOfScalabilityEngines();
            logger.Info($"Number of connected Scalability Engines: {setCount}");
            // A count of 0 gives false and no warning. A count of 1 or more gives true.
            return setCount > 0;
        }

        private bool IsMainPoller()
        {
            // Any server whose detected type is not flagged as a scalability engine counts as the
            // main poller here.
            return !orionServerTypeDetector.GetOrionServerType().IsScalabilityEngine;
        }
    }
}
