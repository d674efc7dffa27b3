/*
 * Turns condition models from the release model into executable installer conditions. The
 * constructor stores the shared services and builds a table from condition type to creator method.
 * Create looks up the model's type and calls the matching creator, which casts the model to its
 * concrete class and hands it, together with the services it needs, to a new condition object.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Common;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class InstallerConditionFactory : IInstallerConditionFactory
    {
        /// <summary>
        /// Holds one creator per supported condition type; a new condition type needs an entry
        /// here, or Create rejects it.
        /// </summary>
        private readonly Dictionary<ConditionType, Func<ConditionBase, IInstallerCondition>> conditionFactories;
        /// <summary>
        /// Called once for each registry condition created, so each one gets whatever provider the
        /// delegate returns at that moment.
        /// </summary>
        private readonly Func<IRegistryProvider> registryProviderFactory;
        private readonly IFileVersionChecker fileVersionChecker;
        private readonly IPathExpander pathExpander;
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly IInstallationSession installationSession;
        private readonly IOrionRepository orionRepository;
        private readonly IDbAccessDetector dbAccessDetector;
        private readonly IInstallerVariablesStore installerVariablesStore;
        private readonly ILoggerFactory loggerFactory;

        public InstallerConditionFactory(
            Func<IRegistryProvider> registryProviderFactory,
            IFileVersionChecker fileVersionChecker,
            IPathExpander pathExpander,
            ISystemInfoCollector systemInfoCollector,
            IInstallationSession installationSession,
            IOrionRepository orionRepository,
            IDbAccessDetector dbAccessDetector,
            IInstallerVariablesStore installerVariablesStore,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(registryProviderFactory, "registryProviderFactory");
            Require.NotNull(fileVersionChecker, "fileVersionChecker");
            Require.NotNull(pathExpander, "pathExpander");
            Require.NotNull(systemInfoCollector, "systemInfoCollector");
            Require.NotNull(installationSession, "installationSession");
            Require.NotNull(orionRepository, "orionRepository");
            Require.NotNull(dbAccessDetector, "dbAccessDetector");
            Require.NotNull(installerVariablesStore, "installerVariablesStore");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.registryProviderFactory = registryProviderFactory;
            this.fileVersionChecker = fileVersionChecker;
            this.pathExpander = pathExpander;
            this.systemInfoCollector = systemInfoCollector;
            this.installationSession = installationSession;
            this.orionRepository = orionRepository;
            this.dbAccessDetector = dbAccessDetector;
            this.installerVariablesStore = installerVariablesStore;
            this.loggerFactory = loggerFactory;

            // Nine types are registered. Platform conditions become CpuCondition objects, and
            // every other entry's name matches its condition class.
            conditionFactories = new Dictionary<ConditionType, Func<ConditionBase, IInstallerCondition>>
            {
                { ConditionType.Platform,    CreateCpuCondition },
                { ConditionType.InstallationType, CreateInstallationTypeCondition },
                { ConditionType.InstallationWorkflowType, CreateInstallationWorkflowTypeCondition },
                { ConditionType.Registry,    CreateRegistryCheckCondition },
                { ConditionType.FileVersion, CreateFileVersionCheckCondition },
                { ConditionType.OperatingSystem,     CreateOsCondition },
                { ConditionType.SqlQuery, CreateSqlQueryCondition},
                { ConditionType.SqlVersion, CreateSqlVersionCondition },
                { ConditionType.SocMode, CreateSocModeCondition }
            };
        }

        public IInstallerCondition Create(ConditionBase model)
        {
            Func<ConditionBase, IInstallerCondition> createInstallerCondition;
            // A model type missing from the table throws ArgumentException without naming the
            // type. A null model fails earlier, when its Type is read.
            if (!conditionFactories.TryGetValue(model.Type, out createInstallerCondition))
            {
                throw new ArgumentException("Unsupported condition type");
            }

            return createInstallerCondition(model);
        }

        IInstallerCondition CreateInstallationTypeCondition(ConditionBase model)
        {
            // The as cast yields null when the model's class does not match its Type value, and
            // the condition constructor's Require.NotNull check then rejects it. The same holds
            // for the workflow, file version and OS creators, whose constructors are shown.
            return new InstallationTypeInstallCondition(model as InstallationTypeCondition, installationSession);
        }

        IInstallerCondition CreateInstallationWorkflowTypeCondition(ConditionBase model)
        {
            return new InstallationWorkflowTypeInstallCondition(model as InstallationWorkflowTypeCondition, installationSession);
        }

        IInstallerCondition CreateCpuCondition(ConditionBase model)
        {
            return new CpuCondition(model as PlatformCondition, systemInfoCollector);
        }

        IInstallerCondition CreateOsCondition(ConditionBase model)
        {
            return new OsVersionCondition(model as OperatingSystemCondition, systemInfoCollector);
        }

        IInstallerCondition CreateRegistryCheckCondition(ConditionBase model)
        {
            // The provider delegate is invoked when the condition is created, not when it is
            // evaluated.
            return new RegistryCheckInstallCondition(model as RegistryCondition, registryProviderFactory());
        }

        IInstallerCondition CreateFileVersionCheckCondition(ConditionBase model)
        {
            return new FileVersionInstallCondition(model as FileVersionCondition, fileVersionChecker, pathExpander);
        }

        IInstallerCondition CreateSqlQueryCondition(ConditionBase model)
        {
            // The SQL query condition receives the variables store, repository, session and logger
            // factory, so it depends on more services than any other condition built here.
            return new SqlQueryFeatureCondition(model as SqlQueryCondition, installerVariablesStore, orionRepository, installationSession, loggerFactory);
        }

        IInstallerCondition CreateSqlVersionCondition(ConditionBase model)
        {
            return new SqlVersionInstallCondition(model as SqlVersionCondition, systemInfoCollector, installationSession, loggerFactory);
        }

        private IInstallerCondition CreateSocModeCondition(ConditionBase model)
        {
            // The session's Options are read when the condition is created, unlike the
            // session-based conditions above, which read the session when they are evaluated.
            return new SocModeInstallCondition(model as SocModeCondition, installationSession.Options, loggerFactory);
        }
    }
}
