/*
 * Sends the installation's OIP ids through oipHandler at most once per collector instance.
 * CollectIfNeeded first reports the centralized upgrade session id when a centralized upgrade
 * session is active. It then reports the main poller id when this server's installation role is
 * scalability engine. Each step runs on its own, so a failure in the first still lets the second
 * run, and failures are logged at Info level and never rethrown.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;

namespace ValteMex.Administration.Installer.Utils
{
    internal class OipIdCollector : IOipIdCollector
    {
        /// <summary>
        /// The lock is static, so calls on all instances are serialized, while the collected flag
        /// belongs to each instance; two instances would each send their events once.
        /// </summary>
        private static readonly object lockObject = new object();

        private readonly IOipHandler oipHandler;
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;
        private readonly IMainPollerOipOptInDetector mainPollerOipOptInDetector;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly ILogger log;

        private bool collected;

        public OipIdCollector(
            IOipHandler oipHandler,
            ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
            IMainPollerOipOptInDetector mainPollerOipOptInDetector,
            IServerRoleProvider serverRoleProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(oipHandler, "oipHandler");
            Require.NotNull(centralizedUpgradeInfoProvider, "centralizedUpgradeInfoProvider");
            Require.NotNull(mainPollerOipOptInDetector, "mainPollerOipOptInDetector");
            Require.NotNull(serverRoleProvider, "serverRoleProvider");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.oipHandler = oipHandler;
            this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
            this.mainPollerOipOptInDetector = mainPollerOipOptInDetector;
            this.serverRoleProvider = serverRoleProvider;
            log = loggerFactory(GetType());
        }

        public void CollectIfNeeded()
        {
            lock (lockObject)
            {
                if (collected)
                {
                    return;
                }
                // Set before anything is sent, so a failed attempt is not retried by later calls.
                collected = true;

                HandleErrorWhenConnectingToMainPoller(ReportCentralizedUpgradeId);
                HandleErrorWhenConnectingToMainPoller(ReportMainPollerId);
            }
        }

        private void ReportMainPollerId()
        {
            // For any other role nothing is sent here, and nothing is logged.
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                oipHandler.SendEvent(
                    OipStrings.MainPollerUserId,
                    mainPollerOipOptInDetector.GetMainPollerId().ToString(),
                    true /*ignoreSupportedVersions*/,
                    false /*includeProduct.*/
                    );
            }
        }

        private void ReportCentralizedUpgradeId()
        {
            if (centralizedUpgradeInfoProvider.IsSessionActive)
            {
                oipHandler.SendEvent(
                    OipStrings.CentralizedUpgradeSessionId,
                    mainPollerOipOptInDetector.GetCentralizedUpgradeOipIdSession().ToString(),
                    true /*ignoreSupportedVersions*/,
                    false /*includeProduct.*/
                    );
            }
        }

        /// <summary>
        /// Wraps one report so that its exception is logged with the method's name, for example
        /// ReportMainPollerId, instead of propagating out of the lock.
        /// </summary>
        private void HandleErrorWhenConnectingToMainPoller(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                log.Info($"Failed to report OIP id: {action.Method.Name} Error: {e}");
                return;
            }
        }
    }
}
