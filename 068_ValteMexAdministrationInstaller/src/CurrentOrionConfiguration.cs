/*
 * Gathers the settings an Orion installation needs from the registry, command-line options, the
 * installation session and the local machine, and publishes them as installer variables. The
 * constructor stores its dependencies and then calls Refresh. Refresh reads the role flags and
 * then takes one of two paths: during recovery it restores the values from the installer variables
 * store, and otherwise it computes each one fresh. On the fresh path Refresh ends by writing every
 * value back through SetInstallerVariables, under the same variable names that
 * RestoreFromEnvironmentVariables later reads.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;

using ValteMex.Administration.Common.Exceptions;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Utils.Registry;

using ILogger = ValteMex.Administration.Contract.Logger.ILogger;
using IOptions = ValteMex.Administration.Common.Options.IOptions;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Core.Common;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.Installer
{
    public class CurrentOrionConfiguration : ICurrentOrionConfiguration
    {
        /// <summary>
        /// Number of characters that GenerateSqlPassword emits.
        /// </summary>
        private const int PasswordLength = 20;

        /// <summary>
        /// Registry value name read under both the core key and the installer key, both to detect
        /// an existing install and to resolve its path.
        /// </summary>
        private const string InstallPathRegistryVariable = "InstallPath";

        private readonly ILogger logger;

        private readonly IRegistryProvider registryProvider;

        private readonly IInstallerVariablesStore installerVariablesStore;

        private readonly IInstallationSession installationSession;

        private readonly IOptions options;

        private readonly IRegistryInstallationTypeConverter registryInstallationTypeConverter;

        private readonly IRecoveryDataProvider recoveryDataProvider;

        private readonly IOrionInstallConfigurationSettings orionInstallConfigurationSettings;

        public string InstallPath { get; private set; }

        public string LogsDir { get; private set; }

        public string InstallationType { get; private set; }

        public string InstallationMode { get; private set; }

        public string UamsToken { get; private set; }

        public string EvalInstallType { get; private set; }

        public bool IsOrionInstalled { get; private set; }

        public CultureInfo Language { get; private set; }

        public string SqlInstallDir { get; private set; }

        public string SqlDataDir { get; private set; }

        public string SqlAccountName { get; private set; }

        public string SqlCollation { get; private set; }

        public string SqlPassword { get; private set; }

        public bool IsHaBackup { get; private set; }

        public bool IsAdditionalPoller { get; private set; }

        public bool IsWebOnly { get; private set; }

        public string PelnovoUrl { get; private set; }

        public CurrentOrionConfiguration(
            IRegistryProvider registryProvider,
            IInstallerVariablesStore installerVariablesStore,
            IInstallationSession installationSession,
            IOptions options,
            IRegistryInstallationTypeConverter registryInstallationTypeConverter,
            IRecoveryDataProvider recoveryDataProvider,
            Func<Type, ILogger> loggerFactory,
            IOrionInstallConfigurationSettings orionInstallConfigurationSettings)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(registryInstallationTypeConverter, nameof(registryInstallationTypeConverter));
            Require.NotNull(recoveryDataProvider, nameof(recoveryDataProvider));
            Require.NotNull(orionInstallConfigurationSettings, nameof(orionInstallConfigurationSettings));

            logger = loggerFactory(GetType());

            this.installerVariablesStore = installerVariablesStore;
            this.installationSession = installationSession;

            // Language is set once here from the current thread culture, and Refresh never changes
            // it.
            Language = CultureInfo.CurrentCulture;

            this.registryProvider = registryProvider;
            this.options = options;
            this.registryInstallationTypeConverter = registryInstallationTypeConverter;
            this.recoveryDataProvider = recoveryDataProvider;
            this.orionInstallConfigurationSettings = orionInstallConfigurationSettings;

            // Runs last because Refresh reads every dependency assigned above; calling it before
            // those assignments would dereference null fields.
            Refresh();
        }

        /// <summary>
        /// Recomputes all properties and can be called again after machine state changes.
        /// IsOrionInstalled and the three role flags are read from the registry on both paths,
        /// before the recovery check.
        /// </summary>
        public void Refresh()
        {
            // An install counts as present when the resolved InstallPath is non-empty. The ??
            // falls back to the installer key only when the core value is null, so an empty core
            // value yields false even if the installer key holds a path. With no core value and an
            // installer path of "C:\Orion", the result is true.
            IsOrionInstalled = !(string.IsNullOrEmpty(GetCoreRegistryValue(InstallPathRegistryVariable) ?? GetInstallerRegistryValue(InstallPathRegistryVariable)));

            IsHaBackup = RegistrySettings.IsHABackup();
            IsAdditionalPoller = RegistrySettings.IsAdditionalPoller();
            IsWebOnly = RegistrySettings.IsWebOnly();

            // In recovery, the previous run's values come back from the variables store. The early
            // return skips SetInstallerVariables, so the store is not rewritten with the values it
            // just supplied.
            if (recoveryDataProvider.ShouldPerformRecovery())
            {
                RestoreFromEnvironmentVariables();
                return;
            }
            else
            {
                InstallPath = GetInstallPath();
                // The converter maps the session's server type to an install configuration, which
                // is then turned into its registry string form.
                InstallationType = GetInstallationType().GetRegistryValue();
                InstallationMode = options.IsSoc ? "SOC" : string.Empty;

                // If the session token is null, empty or whitespace, the token from options is
                // used instead.
                UamsToken = !string.IsNullOrWhiteSpace(installationSession.UamsToken) ? installationSession.UamsToken : options.UamsToken;
                PelnovoUrl = options.PelnovoUrl;

                EvalInstallType = GetCoreRegistryValue("EvalInstallType");

                // The logs directory is wherever the administration client's rolling file appender
                // writes.
                LogsDir = logger.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender);

                // Both SQL directories come from the same call on the same resolved install path,
                // so on this path they hold equal values.
                SqlInstallDir = GetSqlInstallDirectory();
                SqlDataDir = GetSqlInstallDirectory();
                SqlAccountName = GetSqlSystemAccountName();
                // A new random password is generated on each non-recovery Refresh and then
                // published through SetInstallerVariables.
                SqlPassword = GenerateSqlPassword();
                SqlCollation = GetSqlCollation();
            }

            SetInstallerVariables();
        }

        private OrionInstallConfiguration GetInstallationType()
        {
            return registryInstallationTypeConverter.GetRegistryInstallType(installationSession.InstallationRole.ServerType);
        }

        /// <summary>
        /// Copies the properties into the variables store. InstallDir is written only when the
        /// store does not already contain it, so an existing value survives later refreshes; every
        /// other variable is overwritten each time.
        /// </summary>
        private void SetInstallerVariables()
        {
            if (!installerVariablesStore.Contains(InstallationContextVariables.InstallDirVariableName))
            {
                installerVariablesStore.SetVariable(InstallationContextVariables.InstallDirVariableName, InstallPath);
            }

            installerVariablesStore.SetVariable(InstallationContextVariables.InstallationTypeVariableName, InstallationType);
            installerVariablesStore.SetVariable(InstallationContextVariables.InstallationModeVariableName, InstallationMode);
            installerVariablesStore.SetVariable(InstallationContextVariables.UamsTokenVariableName, UamsToken);
            installerVariablesStore.SetVariable(InstallationContextVariables.PelnovoUrlVariableName, PelnovoUrl);
            installerVariablesStore.SetVariable(InstallationContextVariables.EvalInstallTypeVariableName, EvalInstallType);
            installerVariablesStore.SetVariable(InstallationContextVariables.LogsDirVariableName, LogsDir);
            installerVariablesStore.SetVariable(InstallationContextVariables.SqlInstallDirVariableName, SqlInstallDir);
            installerVariablesStore.SetVariable(InstallationContextVariables.SqlAccountNameVariableName, SqlAccountName);
            installerVariablesStore.SetVariable(InstallationContextVariables.SqlCollationVariableName, SqlCollation);
            installerVariablesStore.SetVariable(InstallationContextVariables.SqlDataDirVariableName, SqlDataDir);
            installerVariablesStore.SetVariable(InstallationContextVariables.SqlSaPasswordVariableName, SqlPassword);
            // In silent mode the silent-install flag is "/S"; otherwise the variable is set to an
            // empty string.
            installerVariablesStore.SetVariable(InstallationContextVariables.SilentInstallFlagVariableName, options.IsSilentMode
                ? "/S"
                : string.Empty);
        }

        /// <summary>
        /// Reads back eleven of the values that SetInstallerVariables writes, using the same
        /// variable names for each property.
        /// </summary>
        private void RestoreFromEnvironmentVariables()
        {
            logger.Debug("Restoring registry values from env. variables");

            InstallPath = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.InstallDirVariableName);
            InstallationType = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.InstallationTypeVariableName);
            InstallationMode = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.InstallationModeVariableName);
            UamsToken = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.UamsTokenVariableName);
            EvalInstallType = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.EvalInstallTypeVariableName);
            LogsDir = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.LogsDirVariableName);
            SqlInstallDir = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.SqlInstallDirVariableName);
            SqlAccountName = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.SqlAccountNameVariableName);
            SqlCollation = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.SqlCollationVariableName);
            SqlDataDir = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.SqlDataDirVariableName);
            SqlPassword = installerVariablesStore.GetVariableOrNull(InstallationContextVariables.SqlSaPasswordVariableName);
        }

        /// <summary>
        /// Sources are tried in order: the core registry key, then the installer registry key, then
        /// the path from options. Each registry lookup returns null when the value is absent, which
        /// lets ?? move on to the next source; a present but empty registry string stops the chain.
        /// </summary>
        private string GetInstallPath()
        {
            return GetCoreRegistryValue(InstallPathRegistryVariable) ??
                   GetInstallerRegistryValue(InstallPathRegistryVariable) ??
                   options.InstallPath;
        }

        /// <summary>
        /// Returns null instead of throwing when the value cannot be read, so callers can chain the
        /// result with ??.
        /// </summary>
        private string GetCoreRegistryValue(string valueKey)
        {
            if (!registryProvider.TryGetValueAsString(RegistryKeys.CoreReg64Path, valueKey, out string value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Works like GetCoreRegistryValue, but reads from the installer's registry key.
        /// </summary>
        private string GetInstallerRegistryValue(string valueKey)
        {
            if (!registryProvider.TryGetValueAsString(RegistryKeys.InstallerReg64Path, valueKey, out string value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Appends the default SQL Express subfolder to the resolved install path. Path.Combine
        /// throws ArgumentNullException if every install path source comes back null.
        /// </summary>
        private string GetSqlInstallDirectory()
        {
            return Path.Combine(GetInstallPath(), DefaultPathsProvider.SqlExpressInstallPath);
        }

        /// <summary>
        /// Picks a SQL Server collation by a case-insensitive prefix match on the products locale.
        /// For example, "ja-JP" gives Japanese_CI_AS, "DE-de" gives German_PhoneBook_CI_AS and
        /// "zh-CN" gives Chinese_PRC_CI_AS; anything else, such as "fr-FR", gives
        /// SQL_Latin1_General_CP1_CI_AS.
        /// </summary>
        private string GetSqlCollation()
        {
            if (StartsWithPrefix("ja"))
            {
                return "Japanese_CI_AS";
            }

            if (StartsWithPrefix("de"))
            {
                return "German_PhoneBook_CI_AS";
            }

            if (StartsWithPrefix("zh"))
            {
                return "Chinese_PRC_CI_AS";
            }

            return "SQL_Latin1_General_CP1_CI_AS";
        }

        /// <summary>
        /// Resolves the Local System SID to the account name Windows reports, which can differ from
        /// the English name on localized systems. Any failure during translation is logged, and the
        /// English name is returned instead.
        /// </summary>
        private string GetSqlSystemAccountName()
        {
            try
            {
                SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
                return securityIdentifier.Translate(typeof(NTAccount)).ToString();
            }
            catch (Exception ex)
            {
                logger.Warn(@"Unable to calculate the Local System account name.  Default to NT AUTHORITY\SYSTEM.", ex);
            }

            return @"NT AUTHORITY\SYSTEM";
        }

        /// <summary>
        /// Builds the password one ASCII byte at a time from a category: 0 is a digit, 1 a
        /// lowercase letter, 2 an uppercase letter, and 3 one of the 13 characters from '#' (35) to
        /// '/' (47).
        /// </summary>
        private string GenerateSqlPassword()
        {
            var password = new System.Collections.Generic.List<byte>();
            byte[] intBytes = new byte[4];
            var rng = new RNGCryptoServiceProvider();
            // Four fresh random bytes are drawn for each character; they choose both the category
            // (after the first eight positions) and the character within it.
            for (var i = 0; i < PasswordLength; i++)
            {
                rng.GetBytes(intBytes);
                // The first eight characters cycle through categories 0,1,2,3,0,1,2,3, so each
                // category appears at least twice; the remaining twelve use a random category. For
                // example, at i = 5 category 1 applies, and a random value of 30 gives 30 % 26 +
                // 97 = 101, the letter 'e'.
                uint randomNumber = i < 8 ? (uint)(i % 4) : BitConverter.ToUInt32(intBytes, 0) % 4;
                switch (randomNumber)
                {
                    case 0:
                        password.Add((byte)(BitConverter.ToUInt32(intBytes, 0) % 10 + 48));
                        break;
                    case 1:
                        password.Add((byte)(BitConverter.ToUInt32(intBytes, 0) % 26 + 97));
                        break;
                    case 2:
                        password.Add((byte)(BitConverter.ToUInt32(intBytes, 0) % 26 + 65));
                        break;
                    case 3:
                        password.Add((byte)(BitConverter.ToUInt32(intBytes, 0) % 13 + 35));
                        break;
                }
            }

            // Every byte is below 128, so ASCII decoding turns each byte into one character and
            // yields exactly PasswordLength characters.
            return System.Text.Encoding.ASCII.GetString(password.ToArray());
        }

        /// <summary>
        /// Compares the prefix against the session's products locale, ignoring case.
        /// </summary>
        private bool StartsWithPrefix(string localePrefix)
        {
            return installationSession.ProductsLocale.StartsWith(localePrefix, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
