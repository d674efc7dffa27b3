/*
 * Resolves the host name of the main poller from several sources in a fixed priority order. The
 * order is recovery data, then the database when upgrading an existing Orion installation, then a
 * value set from the UI, then the command options, and finally a database lookup cached in a
 * field. IsOrionInstalled decides the upgrade case from the registry install path, and
 * SetMainPollerHostName supplies the UI value that IsHostnameManuallyProvided reports on.
 */
using System;

using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Exceptions;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using Microsoft.Win32;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class MainPollerHostNameProvider : IMainPollerHostNameProvider
    {
        private readonly IInstallationSession installationSession;
        private readonly IOrionDbDataProvider orionDataProvider;
        private readonly IOptions options;
        private readonly IRecoveryDataProvider recoveryDataProvider;
        private readonly IRegistryProvider registryProvider;
        private readonly ILogger logger;
        /// <summary>
        /// Set only through SetMainPollerHostName and then takes priority over the options value.
        /// </summary>
        private string mainPollerHostName;
        /// <summary>
        /// Caches a successful database lookup for the last branch of GetMainPollerHostName. A null
        /// or empty result is not cached, so the lookup is retried on the next call.
        /// </summary>
        private string mainPollerHostNameFromDb;

        #region Constructors

        public MainPollerHostNameProvider(IInstallationSession installationSession,
                                          IOrionDbDataProvider orionDataProvider,
                                          IOptions options,
                                          IRecoveryDataProvider recoveryDataProvider,
                                          IRegistryProvider registryProvider,
                                          Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(orionDataProvider, nameof(orionDataProvider));
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(recoveryDataProvider, nameof(recoveryDataProvider));
            Require.NotNull(registryProvider, nameof(registryProvider));

            this.installationSession = installationSession;
            this.orionDataProvider = orionDataProvider;
            this.options = options;
            this.recoveryDataProvider = recoveryDataProvider;
            this.registryProvider = registryProvider;
            this.logger = loggerFactory.Invoke(GetType());
        }

        #endregion Constructors

        public string GetMainPollerHostName()
        {
            // Recovery overrides every other source.
            if (recoveryDataProvider.ShouldPerformRecovery())
            {
                return recoveryDataProvider.GetMainPollerHostName();
            }
            // On an upgrade with Orion present, the database is queried on every call and the UI,
            // options and cached values are ignored.
            if (!installationSession.IsFreshInstallation() && IsOrionInstalled())
            {
                return GetMainPollerHostNameFromDB();
            }

            if (!string.IsNullOrEmpty(mainPollerHostName))
            {
                return mainPollerHostName;
            }

            if (!string.IsNullOrEmpty(options.MainPollerHostname))
            {
                return options.MainPollerHostname;
            }

            // Reached on a fresh installation or when Orion is not installed. On a fresh
            // installation GetMainPollerHostNameFromDB returns null, so without a UI or options
            // value the method returns null.
            if (string.IsNullOrEmpty(mainPollerHostNameFromDb))
            {
                mainPollerHostNameFromDb = GetMainPollerHostNameFromDB();
            }

            return mainPollerHostNameFromDb;
        }

        private bool IsOrionInstalled()
        {
            string installPath;
            // A failed registry read yields null, which makes the method report Orion as not
            // installed.
            installPath = (registryProvider.TryGetValueAsString(RegistryKeys.CoreRegPath, "InstallPath", out installPath)) ? installPath : null;
            return !string.IsNullOrEmpty(installPath);
        }

        /// <summary>
        /// Reflects only a value set through SetMainPollerHostName; a host name from the options
        /// does not count as manually provided.
        /// </summary>
        public bool IsHostnameManuallyProvided()
        {
            return !string.IsNullOrEmpty(mainPollerHostName);
        }

        public void SetMainPollerHostName(string hostName)
        {
            logger.Debug("Setting MainPollerHostName from UI: " + hostName);
            mainPollerHostName = hostName;
        }

        /// <summary>
        /// Never throws. It returns null on a fresh installation or when the lookup fails for any
        /// reason, and logs the failure at debug level.
        /// </summary>
        private string GetMainPollerHostNameFromDB()
        {
            if (installationSession.IsFreshInstallation())
            {
                return null;
            }

            try
            {
                return orionDataProvider.GetMainHostServerName();
            }
            catch (OrionDbDataException ex)
            {
                logger.Debug("Cannot get main poller host name from DB.", ex);
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }

            return null;
        }
    }
}
