/*
 * Reads the main poller's OIP opt-in state and identifiers, creating a settings service proxy for
 * each call. CanSendOip asks the main poller once and copies the answer into the local opt-in
 * provider. If the main poller cannot be reached, it falls back to that local copy. Either way the
 * result is cached for the life of the instance. The two Guid getters neither cache nor fall back;
 * they log and rethrow.
 */
using System;

using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class MainPollerOipOptInDetector : Common.Installer.IMainPollerOipOptInDetector
    {
        readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory;
        readonly IOipOptInProvider localOipProvider;
        readonly ILogger logger;
        /// <summary>
        /// Null until CanSendOip first runs. Nothing clears it afterwards, so later opt-in changes
        /// on the main poller are not seen by this instance.
        /// </summary>
        bool? canSendOip;

        public MainPollerOipOptInDetector(ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory, IOipOptInProvider localOipProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(swAdminInternalProxyFactory, nameof(swAdminInternalProxyFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(localOipProvider, nameof(localOipProvider));

            this.swAdminInternalProxyFactory = swAdminInternalProxyFactory;
            this.localOipProvider = localOipProvider;
            logger = loggerFactory(GetType());
        }

        public bool CanSendOip()
        {
            if (!canSendOip.HasValue)
            {
                try
                {
                    using (var settingsServiceProxy = swAdminInternalProxyFactory.CreateOrionSettingsServiceProxy())
                    {
                        canSendOip = settingsServiceProxy.IsMainPolerOptedIn();
                        // Storing the remote answer locally gives the catch below a recent value
                        // to fall back to.
                        localOipProvider.SetOptIn(canSendOip.Value);
                    }
                }
                catch (Exception e)
                {
                    logger.Error("Error occured during connection to Main Poller", e);
                    // The local value is cached as well, so one failed call fixes the answer for
                    // the rest of the instance's life.
                    canSendOip = localOipProvider.GetOptIn();
                }
            }

            return canSendOip.Value;
        }

        public Guid GetMainPollerId()
        {
            try
            {
                using (var settingsServiceProxy = swAdminInternalProxyFactory.CreateOrionSettingsServiceProxy())
                {
                    return settingsServiceProxy.GetOipIdForMachine();
                }
            }
            catch (Exception e)
            {
                logger.Error("Failed to get Main Poller Oip Id", e);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        public Guid GetCentralizedUpgradeOipIdSession()
        {
            try
            {
                using (var settingsServiceProxy = swAdminInternalProxyFactory.CreateOrionSettingsServiceProxy())
                {
                    return settingsServiceProxy.GetCentralizedUpgradeSessionOipId();
                }
            }
            catch (Exception e)
            {
                logger.Error("Failed to get Centralized Upgrade Oip Id", e);
                throw;
            }
        }
    }
}
