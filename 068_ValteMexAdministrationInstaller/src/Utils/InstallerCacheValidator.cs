/*
 * Deletes the current version's cached installer when it should not be kept, and does this check
 * at most once per instance. ClearUnsupportedInstallers marks itself as done first. It goes on
 * only when secureServiceChecker counts the host application version as secure, the session is a
 * fresh installation or the secure service is not installed, and the install chain does not
 * include that service. In that case it restores the previous installer info through
 * installerVersionRegistryStore and asks installerCopier to delete the cached file, logging a
 * failed delete as a warning instead of throwing.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;

namespace ValteMex.Administration.Installer.Utils
{
    public class InstallerCacheValidator: IInstallerCacheValidator
    {
        private readonly IHostConfiguration hostConfiguration;
        private readonly ISecureServiceChecker secureServiceChecker;
        private readonly IInstallerCopier installerCopier;
        private readonly IInstallerVersionRegistryStore installerVersionRegistryStore;
        private readonly IInstallationSession session;
        private readonly ILogger logger;

        /// <summary>
        /// Per-instance flag; once it is set, every later ClearUnsupportedInstallers call on this
        /// instance only logs and returns.
        /// </summary>
        private bool isValidated;

        public InstallerCacheValidator(
            IHostConfiguration hostConfiguration,
            ISecureServiceChecker secureServiceChecker,
            IInstallerCopier installerCopier,
            IInstallerVersionRegistryStore installerVersionRegistryStore,
            IInstallationSession session,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(hostConfiguration, "hostConfiguration");
            Require.NotNull(secureServiceChecker, "secureServiceChecker");
            Require.NotNull(installerCopier, "installerCopier");
            Require.NotNull(installerVersionRegistryStore, "installerVersionRegistryStore");
            Require.NotNull(session, "session");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.hostConfiguration = hostConfiguration;
            this.secureServiceChecker = secureServiceChecker;
            this.installerCopier = installerCopier;
            this.installerVersionRegistryStore = installerVersionRegistryStore;
            this.session = session;
            logger = loggerFactory(GetType());
        }

        /// <inheritdoc />
        public void ClearUnsupportedInstallers(IEnumerable<InstallChainItem> chainItems)
        {
            logger.Debug("Validating unsupported installers.");


            if (isValidated)
            {
                logger.Debug("Validation of unsupported installers already done.");
                return;
            }
            // The flag is set before any check, so a call that returns early because the version
            // is not secure still counts as the one validation.
            isValidated = true;

            if (!secureServiceChecker.IsVersionSecure(hostConfiguration.AppVersion))
            {
                logger.Debug("Skipping removing of secure Falcon from installers cache.");
                return;
            }

            // On an upgrade where the service is already installed, nothing is removed, whatever
            // the chain contains.
            if (session.IsFreshInstallation() ||
                !secureServiceChecker.IsInstalled())
            {
                if (!secureServiceChecker.IsIncluded(chainItems))
                {
                    logger.Debug("Clearing unsupported installer.");
                    installerVersionRegistryStore.RestorePreviousInstallerInfo();
                    RemoveCachedInstaller();
                }
            }
        }

        /// <summary>
        /// Exceptions from the copier are logged and swallowed, so the registry info the caller has
        /// already restored stays restored even if the delete fails.
        /// </summary>
        private void RemoveCachedInstaller()
        {
            try
            {
                logger.Info("Removing secure Falcon from installers cache.");
                installerCopier.RemoveCurrentVersionFromCache();
            }
            catch (Exception ex)
            {
                logger.Warn("Exception while removing cached installer.", ex);
            }
        }
    }
}
