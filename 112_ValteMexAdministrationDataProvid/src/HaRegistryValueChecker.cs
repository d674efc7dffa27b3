/*
 * Detects changes to the HighAvailability RunType registry value and reloads the server role when
 * it changes. The last RunType read is kept in runTypeValue, and CheckIfRunTypeExist overwrites it
 * on every call. RefreshServerRoleIfHaRegistryChanged compares a saved copy with a fresh read and
 * calls serverRoleProvider.Refresh only on a difference. CheckIfCoreConfigurationExists is
 * independent and asks the install settings whether a core configuration is known.
 */
using System;
using Microsoft.Win32;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Administration.DataProviders
{
    public class HaRegistryValueChecker : IHaRegistryValueChecker
    {
        private readonly IOrionInstallConfigurationSettings settings;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IRegistryProvider registryProvider;
        private readonly ILogger logger;
        /// <summary>
        /// Starts empty, so the first successful read of any non-empty RunType counts as a change
        /// and triggers a refresh.
        /// </summary>
        private string runTypeValue;

        public HaRegistryValueChecker(IServerRoleProvider serverRoleProvider, IRegistryProvider registryProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.serverRoleProvider = serverRoleProvider;
            this.registryProvider = registryProvider;
            logger = loggerFactory(GetType());
            // Settings are constructed here rather than injected, so this dependency cannot be
            // replaced through the constructor.
            settings = new OrionInstallConfigurationSettings();
            runTypeValue = string.Empty;
        }

        public bool CheckIfCoreConfigurationExists()
        {
            return settings.GetCoreConfiguration() != OrionInstallConfiguration.Unknown;
        }

        public bool CheckIfRunTypeExist()
        {
            // runTypeValue is the out argument, so any caller of this method, not only the refresh
            // check, replaces the remembered value.
            return registryProvider.TryGetValueAsString(@"Software\ValteMex\HighAvailability", "RunType", out runTypeValue, false, RegistryHive.LocalMachine, RegistryView.Default);
        }

        public void RefreshServerRoleIfHaRegistryChanged()
        {
            try
            {
                // The copy is needed because the next call overwrites runTypeValue before the
                // comparison.
                var savedRunTypeValue = runTypeValue;
                // A missing value never triggers a refresh. For example, a stored "A" that is now
                // read as "B" refreshes, while "A" read again does nothing.
                if (CheckIfRunTypeExist() && runTypeValue != savedRunTypeValue)
                {
                    logger.Info("Server standby status was changed. Reloading.");
                    serverRoleProvider.Refresh();
                    logger.Info($"New server role is: {serverRoleProvider.InstallationRole.ServerType}, is standby: {serverRoleProvider.InstallationRole.IsHa}");
                }
            }
            catch (Exception e)
            {
                // Exceptions from the registry read or the role refresh are logged and not
                // rethrown, so callers see no failure.
                logger.Error("HaRegistryValueCheck failed", e);
            }
        }
    }
}
