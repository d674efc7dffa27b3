/*
 * Allows a chain item only when the currently installed database version appears in the
 * condition's list of allowed versions. Express and advanced workflows skip the check and return
 * fixed results from the condition model. Other workflow values collect the current system setup
 * and look up its DbVersion with LINQ Contains. A version outside the list yields NotAllow, and
 * each outcome is logged at debug level.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;
using System.Linq;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class SqlVersionInstallCondition : IInstallerCondition
    {
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly IInstallationSession installationSession;
        private readonly SqlVersionCondition versionCondition;
        private readonly ILogger logger;

        public SqlVersionInstallCondition(SqlVersionCondition versionCondition, ISystemInfoCollector systemInfoCollector, IInstallationSession installationSession, ILoggerFactory loggerFactory)
        {
            Require.NotNull(versionCondition, nameof(versionCondition));
            Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.versionCondition = versionCondition;
            this.systemInfoCollector = systemInfoCollector;
            this.installationSession = installationSession;

            this.logger = loggerFactory.Create(this);
        }

        public ValteMex.ReleaseManagement.Model.ConditionResult CanBeInstalled()
        {
            // Both fresh-install workflows return before any system information is gathered, so
            // CollectCurrentSetup runs only for other workflow types.
            switch (installationSession.InstallationWorkflowType)
            {
                case (InstallationWorkflow.ExpressInstall):
                    logger.Debug($"Sql version condition evaluates to {versionCondition.ResultOnFreshExpressInstallation} because it is an express installation.");
                    return versionCondition.ResultOnFreshExpressInstallation;
                case (InstallationWorkflow.AdvancedInstall):
                    logger.Debug($"Sql version condition evaluates to {versionCondition.ResultOnFreshStandardInstallation} because it is a standard installation.");
                    return versionCondition.ResultOnFreshStandardInstallation;
            }

            var systemSetup = systemInfoCollector.CollectCurrentSetup();
            var dbVersion = systemSetup.DbVersion;
            // Contains uses default equality for the DbVersion type, so a match depends on how
            // that type compares values. An empty allowed list always leads to NotAllow.
            if (versionCondition.AllowedVersions.Contains(dbVersion))
            {
                logger.Debug($"Sql version condition evaluates to {ConditionResult.Allow} because currently installed db ({dbVersion}) is in allowed list.");
                return ConditionResult.Allow;
            }

            logger.Debug($"Sql version condition evaluates to {ConditionResult.NotAllow} because currently installed db ({dbVersion}) is not in allowed list.");
            return ConditionResult.NotAllow;
        }
    }
}
