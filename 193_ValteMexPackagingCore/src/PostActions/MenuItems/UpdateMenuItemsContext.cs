/*
 * Bundles the five collaborators that MenuItemsManager.UpdateMenuItems reads. CreateDefault builds
 * them from paths. The installed packages come from the current state file, or from an empty state
 * if that file is missing. The committed and prepared tasks come from their directories and the
 * variables come from a dictionary, while the executor is passed straight through. The constructor
 * checks four of the five arguments for null.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.MenuItems;
using ValteMex.Packaging.Core.State.Artifacts;

namespace ValteMex.Packaging.Core.PostActions.MenuItems
{
    public sealed class UpdateMenuItemsContext
    {
        public static UpdateMenuItemsContext CreateDefault(
            string currentStateFile,
            string committedTasksPath,
            string preparedTasksPath,
            IDictionary<string, string> variables,
            IMenuItemsExecutor menuItemsExecutor)
        {
            // A missing state file picks the empty current state instead of failing.
            XDocument currentStateDocument = null;
            if (File.Exists(currentStateFile))
            {
                currentStateDocument = XDocument.Load(currentStateFile);
            }

            var artifactManager = new ArtifactManager();
            IInstalledPackageProvider installedPackageProvider;
            if (currentStateDocument != null)
            {
                installedPackageProvider = artifactManager.LoadCurrentState(currentStateDocument);
            }
            else
            {
                installedPackageProvider = artifactManager.EmptyCurrentState();
            }

            var variableProvider = new VariableProvider(variables);
            // The committed manager reads its directory at this point, so it will not see files
            // written later by other instances.
            var committedTasksManager = MenuItemsCommittedTaskManager.Create(committedTasksPath);
            var preparedTaskManager = MenuItemsPreparedTaskManager.Create(preparedTasksPath);
            return new UpdateMenuItemsContext(
                committedTasksManager, 
                preparedTaskManager,
                installedPackageProvider, 
                variableProvider,
                menuItemsExecutor);
        }

        public UpdateMenuItemsContext(
            ICommittedMenuItemsTaskManager committedTasksManager,
            IPreparedMenuItemsTaskManager preparedTasksManager,
            IInstalledPackageProvider installedPackageProvider,
            IVariableProvider variableProvider, IMenuItemsExecutor menuItemsExecutor)
        {
            // menuItemsExecutor is stored without a check, so a null one only fails when
            // UpdateMenuItems calls into it.
            ParameterCheck.IsNotNull(committedTasksManager, nameof(committedTasksManager));
            ParameterCheck.IsNotNull(preparedTasksManager, nameof(preparedTasksManager));
            ParameterCheck.IsNotNull(installedPackageProvider, nameof(installedPackageProvider));
            ParameterCheck.IsNotNull(variableProvider, nameof(variableProvider));
            
            CommittedTaskManager = committedTasksManager;
            PreparedTaskManager = preparedTasksManager;
            InstalledPackageProvider = installedPackageProvider;
            VariableProvider = variableProvider;
            MenuItemsExecutor = menuItemsExecutor;
        }

        /// <summary>
        /// Each property is set only by the constructor, because the setters are private.
        /// </summary>
        public ICommittedMenuItemsTaskManager CommittedTaskManager { get; private set; }

        public IPreparedMenuItemsTaskManager PreparedTaskManager { get; private set; }

        public IInstalledPackageProvider InstalledPackageProvider { get; private set; }

        public IMenuItemsExecutor MenuItemsExecutor { get; private set; }

        public IVariableProvider VariableProvider { get; private set; }
    }
}
