/*
 * Bundles the five dependencies DatabaseManager.UpdateDatabase needs: the committed task store,
 * the prepared task source, the SQL executor, the installed package state and the variables.
 * CreateDefault builds the installed-package provider from a current-state XML file and wraps a
 * plain dictionary of variables. Both it and the public constructor pass every dependency through
 * ParameterCheck.IsNotNull before assigning it to a property with a private setter, so the
 * dependencies cannot be replaced from outside after construction.
 */
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.Database;
using ValteMex.Packaging.Core.State.Artifacts;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ValteMex.Packaging.Core.PostActions.Database
{
    public sealed class UpdateDatabaseContext
    {
        public ICommittedTaskManager TaskManager { get; private set; }

        public IPreparedTaskManager PreparedTaskManager { get; private set; }

        public IDatabaseExecutor DbExecutor { get; private set; }

        public IInstalledPackageProvider InstalledPackageProvider { get; private set; }

        public IVariableProvider VariableProvider { get; private set; }

        /// <summary>
        /// If currentStateFile does not exist, the context uses ArtifactManager.EmptyCurrentState
        /// instead. With an empty state, every committed package counts as removed, so all of their
        /// Uninstall scripts run. An existing but malformed file makes XDocument.Load throw.
        /// </summary>
        public static UpdateDatabaseContext CreateDefault(
            string currentStateFile,
            IDatabaseExecutor dbExecutor,
            ICommittedTaskManager committedTaskManager,
            IPreparedTaskManager preparedTaskManager,
            IDictionary<string, string> variables)
        {
            XDocument xDocument = null;
            if (File.Exists(currentStateFile))
            {
                xDocument = XDocument.Load(currentStateFile);
            }

            var artifactManager = new ArtifactManager();

            IInstalledPackageProvider installedPackageProvider;

            if (xDocument != null)
            {
                installedPackageProvider = artifactManager.LoadCurrentState(xDocument);
            }
            else
            {
                installedPackageProvider = artifactManager.EmptyCurrentState();
            }

            var variableProvider = new VariableProvider(variables);

            // The committed task manager is passed as the first argument, even though it is the
            // third parameter of CreateDefault.
            return new UpdateDatabaseContext(committedTaskManager, preparedTaskManager, dbExecutor, installedPackageProvider, variableProvider);
        }

        public UpdateDatabaseContext(
            ICommittedTaskManager taskManager,
            IPreparedTaskManager preparedTaskManager,
            IDatabaseExecutor dbExecutor,
            IInstalledPackageProvider installedPackageProvider,
            IVariableProvider variableProvider)
        {
            ParameterCheck.IsNotNull(taskManager, nameof(taskManager));
            ParameterCheck.IsNotNull(preparedTaskManager, nameof(preparedTaskManager));
            ParameterCheck.IsNotNull(dbExecutor, nameof(dbExecutor));
            ParameterCheck.IsNotNull(installedPackageProvider, nameof(installedPackageProvider));
            ParameterCheck.IsNotNull(variableProvider, nameof(variableProvider));

            TaskManager = taskManager;
            PreparedTaskManager = preparedTaskManager;
            DbExecutor = dbExecutor;
            InstalledPackageProvider = installedPackageProvider;
            VariableProvider = variableProvider;
        }
    }
}
