/*
 * Reports configuration progress for this host to the main poller over a service proxy. Reports
 * are sent only when a main poller host name is available. Each call builds an
 * InstallationSessionEvent carrying the host name and the given status and sends it through a new
 * proxy that is disposed afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;

namespace ValteMex.Administration.InstallExecutor.Session
{
    /// <summary>
    /// Reports progress of configuration to Main Poller
    /// </summary>
    public class CentralizedUpgradeConfigurationProgressReporter : IConfigurationProgressReporter
    {
        /// <inheritdoc/>
        public PublishDestination PublishDestination => PublishDestination.CentralizedUpgrade;

        private readonly IHostConfiguration hostConfiguration;
        private readonly ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly ILogger logger;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hostConfiguration">Information about current host.</param>
        /// <param name="swAdminProxyFactoryWrapper">Factory for admin proxy creation.</param>
        /// <param name="mainPollerHostNameProvider">Main poller hostname provider.</param>
        /// <param name="loggerFactory">ILogger instance factory for current class.</param>
        public CentralizedUpgradeConfigurationProgressReporter(
            IHostConfiguration hostConfiguration,
            ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(swAdminProxyFactoryWrapper, nameof(swAdminProxyFactoryWrapper));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.hostConfiguration = hostConfiguration;
            this.swAdminProxyFactoryWrapper = swAdminProxyFactoryWrapper;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.logger = loggerFactory.Invoke(GetType());
        }

        /// <inheritdoc/>
        public void SendProgress(Contract.ProgressStatus status)
        {
            // A null or empty host name skips the report without an error, so callers get no
            // signal that nothing was sent.
            if (string.IsNullOrEmpty(mainPollerHostNameProvider.GetMainPollerHostName()))
            {
                logger.Debug($"Main poller hostname was not provided. Configuration progress will not be executed.");
                return;
            }

            // Only Status is filled in the progress payload; the host name identifies the sender.
            var installationSessionEventReport = new InstallationSessionEvent
            {
                Hostname = hostConfiguration.HostName,
                Progress = new Contract.Progress
                {
                    Status = status
                },
            };

            logger.Debug($"Publishing configuration progress. Status: ({installationSessionEventReport.Progress.Status});");

            // A new proxy is created for every report and disposed by the using block, even when
            // Report throws.
            using (var statusService = swAdminProxyFactoryWrapper.CreateConfigurationStatusReportServiceProxy())
            {
                statusService.Report(installationSessionEventReport);
            }
        }
    }
}
