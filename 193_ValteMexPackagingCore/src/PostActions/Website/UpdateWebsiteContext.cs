/*
 * Gathers what a website update works with: the web root paths, the committed and prepared task
 * managers, the installed-package state, a disk file system and variable replacement.
 * CreateDefault builds each of these from paths and a variable map. The internal constructor takes
 * them ready-made and rejects nulls in every argument except the compiled root path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.Website;
using ValteMex.Packaging.Core.State.Artifacts;

namespace ValteMex.Packaging.Core.PostActions.Website
{
    public sealed class UpdateWebsiteContext
    {
        /// <summary>
        /// Passes null as the compiled root path, so contexts built this way have a null
        /// WebCompiledRootPath.
        /// </summary>
        [Obsolete("Use overload with webCompiledRootPath parameter")]
        public static UpdateWebsiteContext CreateDefault(string webRootPath, string currentStateFilePath, string webCommittedTasksPath, string webPreparedTasksPath, IDictionary<string, string> variables)
        {
            return CreateDefault(webRootPath, null, currentStateFilePath, webCommittedTasksPath, webPreparedTasksPath, variables);
        }

        public static UpdateWebsiteContext CreateDefault(string webRootPath, string webCompiledRootPath, string currentStateFilePath, string webCommittedTasksPath, string webPreparedTasksPath, IDictionary<string, string> variables)
        {
            // One replacement object is shared by the prepared tasks and the context, so deploy
            // conditions and other users of the context resolve against the same variables.
            var variableReplacement = new VariableProvider(variables);
            // Both managers read their directories now: the committed task files are parsed and
            // every prepared pack's mapping is loaded, so a bad file throws from CreateDefault.
            ICommittedTaskManager taskManager = CommittedTaskManagerDisk.Create(webCommittedTasksPath);
            IPreparedTaskManager preparedTaskManager = ValteMex.Packaging.Core.PostActions.Website.PreparedTaskManager.Create(webPreparedTasksPath, variableReplacement);
            XDocument doc = null;
            // A missing state file gives an empty installed state instead of an error; a file that
            // exists but is not valid XML throws from XDocument.Load.
            if (File.Exists(currentStateFilePath))
            {
                doc = XDocument.Load(currentStateFilePath);
            }

            var artifactManager = new ArtifactManager();
            IInstalledPackageProvider installedPackageProvider;

            if (doc != null)
            {
                installedPackageProvider = artifactManager.LoadCurrentState(doc);
            }
            else
            {
                installedPackageProvider = artifactManager.EmptyCurrentState();
            }

            var fileSystem = new DiskFileSystem();

            return new UpdateWebsiteContext(webRootPath, webCompiledRootPath, taskManager, preparedTaskManager, installedPackageProvider, fileSystem, variableReplacement);
        }

        internal UpdateWebsiteContext(string webRootPath, string webCompiledRootPath, ICommittedTaskManager taskManager, IPreparedTaskManager preparedTaskManager, IInstalledPackageProvider installedPackageProvider, IFileSystem fileSystem, IVariableReplacement variableReplacement)
        {
            // webCompiledRootPath is not checked, because the obsolete overload passes null for
            // it.
            ParameterCheck.IsNotNull(webRootPath, "webRootPath");
            ParameterCheck.IsNotNull(taskManager, "taskManager");
            ParameterCheck.IsNotNull(preparedTaskManager, "preparedTaskManager");
            ParameterCheck.IsNotNull(installedPackageProvider, "installedPackageProvider");
            ParameterCheck.IsNotNull(fileSystem, "fileSystem");
            ParameterCheck.IsNotNull(variableReplacement, "variableReplacement");

            WebRootPath = webRootPath;
            WebCompiledRootPath = webCompiledRootPath;
            TaskManager = taskManager;
            PreparedTaskManager = preparedTaskManager;
            InstalledPackageProvider = installedPackageProvider;
            FileSystem = fileSystem;
            VariableReplacement = variableReplacement;
        }

        public string WebRootPath { get; private set; }
        public string WebCompiledRootPath { get; private set; }
        public ICommittedTaskManager TaskManager { get; private set; }
        public IPreparedTaskManager PreparedTaskManager { get; private set; }
        public IInstalledPackageProvider InstalledPackageProvider { get; private set; }
        public IFileSystem FileSystem { get; private set; }
        public IVariableReplacement VariableReplacement { get; private set; }
        /// <summary>
        /// Starts false and can be set only from within this assembly.
        /// </summary>
        public bool CompiledWebsiteFailed { get; internal set; }
    }
}
