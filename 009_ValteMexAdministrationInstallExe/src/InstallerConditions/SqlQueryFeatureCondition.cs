/*
 * Decides whether a chain item can be installed by running a SQL query against the existing
 * database. On express or advanced workflows, fixed results from the model are returned instead,
 * without touching the database. Otherwise installer variables are substituted into the query text
 * and the query runs through the repository. A true response allows the item, while a false
 * response or any exception yields Warning.
 */
using System;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Common;
using ValteMex.ReleaseManagement.Model;


namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class SqlQueryFeatureCondition : IInstallerCondition
    {
        private readonly SqlQueryCondition model;
        private readonly IInstallerVariablesStore installerVariablesStore;
        private readonly IOrionRepository orionRepository;
        private readonly IInstallationSession installationSession;

        private readonly ILogger logger;

        public SqlQueryFeatureCondition(SqlQueryCondition model, IInstallerVariablesStore installerVariablesStore, IOrionRepository orionRepository, IInstallationSession installationSession, ILoggerFactory loggerFactory)
        {
            Require.NotNull(model, nameof(model));
            Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
            Require.NotNull(orionRepository, nameof(orionRepository));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.model = model;
            this.installerVariablesStore = installerVariablesStore;
            this.orionRepository = orionRepository;
            this.installationSession = installationSession;

            this.logger = loggerFactory.Create(this);
        }

        public ValteMex.ReleaseManagement.Model.ConditionResult CanBeInstalled()
        {
            // Only the two fresh-install workflows short-circuit, and any other workflow value
            // falls through to the query below.
            switch (installationSession.InstallationWorkflowType)
            {
                case (InstallationWorkflow.ExpressInstall):
                    logger.Debug($"Sql query condition evaluates to {model.ResultOnFreshExpressInstallation} because it is an express installation.");
                    return model.ResultOnFreshExpressInstallation;
                case (InstallationWorkflow.AdvancedInstall):
                    logger.Debug($"Sql query condition evaluates to {model.ResultOnFreshStandardInstallation} because it is a standard installation.");
                    return model.ResultOnFreshStandardInstallation;
            }

            try
            {
                // Variables are replaced before the query runs. The error log in the catch prints
                // the raw model.Query, so the text logged there is the unsubstituted form.
                string query = installerVariablesStore.ReplaceVariables(model.Query);
                bool queryResult = orionRepository.GetConditionQueryResponse(query);
                logger.Debug($"Condition query ({query}) returned {queryResult}");
                // A false response maps to Warning rather than NotAllow, so the query path itself
                // returns only Allow or Warning.
                return queryResult ? ConditionResult.Allow : ConditionResult.Warning;
            }
            catch(Exception ex)
            {
                logger.Error($"Error occurred while trying to execute SQL condition query ({model.Query}): {ex}");
                return ConditionResult.Warning;
            }
        }
    }
}
