/*
 * Builds an uninstallation warning for an additional website that still has report schedulers
 * assigned to it, listing each scheduler and explaining what happens to them. GetMessage checks
 * the detected server type and, only for an additional website, reads the report jobs assigned to
 * this host name from the database. It returns null for other server types, for an empty job list,
 * or for an unexpected error. SQL and connection string failures return the fixed error text
 * instead.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Exceptions;

namespace ValteMex.Administration.InstallExecutor.UninstallationWarnings
{
    public class WebSiteReportJobsUninstallationWarning : IUninstallationWarning
    {
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly ILogger logger;

        /// <summary>
        /// Shown to the user only for SQL or connection string failures. For other failures it is
        /// only logged.
        /// </summary>
        private const string exceptionMessage = "Error while report schedulers assigned to this Additional Website. Ensure the Additional Website has no assigned report schedulers before continuing.";

        public WebSiteReportJobsUninstallationWarning(IOrionServerTypeDetector orionServerTypeDetector,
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
                // Only the AdditionalWebsite server type is checked. Every other type returns null
                // without touching the database.
                if (OrionServerType.AdditionalWebsite == orionServerTypeDetector.GetOrionServerType().ServerType)
                {
                    logger.Info("Checking if the current Additional Website has assigned report jobs.");
                    // Report jobs are looked up by this host's configured name.
                    var reportJobs = orionDbDataProvider.GetWebsiteReportJobs(hostConfiguration.HostName);

                    // An empty job list gives no warning and falls through to return null.
                    if (reportJobs.Any())
                    {
                        // The heading, one line per job and the closing advice each end with a
                        // line break. For two jobs the text has four lines.
                        var message = new StringBuilder();
                        message.AppendLine("The following report schedulers are assigned to this Additional Website:");
                        reportJobs.ForEach((x) => { message.AppendLine(x); });
                        message.AppendLine("If you continue with the uninstallation, these schedulers will be disabled and assigned to the main website. You can go Manage Schedules to reassign them before you continue.");
                        logger.Info(message.ToString());
                        return message.ToString();
                    }
                }
            }
            catch (Exception e) when (e is SqlException || e is InvalidConnectionStringException)
            {
                // SQL and connection string failures return the error text, so the user is still
                // prompted to check the schedulers.
                logger.Error(exceptionMessage, e);
                return exceptionMessage;
            }
            catch (Exception e)
            {
                // Other failures are logged with the same text, but no warning is returned.
                logger.Error(exceptionMessage, e);
            }

            return null;
        }
    }
}
