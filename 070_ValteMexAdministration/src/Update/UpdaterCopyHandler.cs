/*
 * Prepares a fresh copy of the updater executable, with its dependencies, in a folder named
 * AdministrationServiceUpdater. That folder sits in the parent of the entry assembly's folder, and
 * the original updater is taken from the entry assembly's own folder. CreateCopy deletes any
 * earlier copy folder recursively and then passes both paths to IAssemblyCopyHandler.Copy.
 * UpdaterCopyPath is recomputed from the entry assembly on each read, so it yields the same path
 * whether or not CreateCopy has run.
 */
namespace ValteMex.Administration.Update
{
    using System.IO;
    using Contract.Logger;
    using Contract.Utils;
    using global::SystemInterface.IO;
    using global::SystemInterface.Reflection;

    public interface IUpdaterCopyHandler
    {
        void CreateCopy();

        string UpdaterCopyPath { get; }
    }

    public class UpdaterCopyHandler : IUpdaterCopyHandler
    {
        private const string UpdaterExeName = "ValteMex.Administration.Updater.exe";
        private const string UpdaterCopyDirectory = "AdministrationServiceUpdater";

        private readonly IDirectoryInfoFactory directoryInfoFactory;

        private readonly IAssemblyCopyHandler assemblyCopyHandler;
        private readonly IAssembly assembly;
        private readonly ILogger logger;

        public UpdaterCopyHandler(
            IAssemblyCopyHandler assemblyCopyHandler,
            IDirectoryInfoFactory directoryInfoFactory,
            ILoggerFactory loggerFactory,
            IAssembly assembly)
        {
            Require.NotNull(directoryInfoFactory, nameof(directoryInfoFactory));
            Require.NotNull(assemblyCopyHandler, nameof(assemblyCopyHandler));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(assembly, nameof(assembly));

            this.directoryInfoFactory = directoryInfoFactory;
            this.assemblyCopyHandler = assemblyCopyHandler;
            this.assembly = assembly;

            logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// With the entry assembly at C:\Admin\Swa\Host.exe this gives
        /// C:\Admin\AdministrationServiceUpdater\ValteMex.Administration.Updater.exe.
        /// </summary>
        public string UpdaterCopyPath => Path.Combine(GetCopyDirectory().FullName, UpdaterExeName);

        public void CreateCopy()
        {
            var updaterPath = GetUpdaterPath();
            var copyDirectory = GetCopyDirectory();

            // Deleting first keeps files from an earlier copy out of the new one, since Copy only
            // adds and overwrites files.
            DeleteUpdaterShadowCopy(copyDirectory);
            assemblyCopyHandler.Copy(updaterPath, copyDirectory.FullName);
        }

        private void DeleteUpdaterShadowCopy(IDirectoryInfo copyDirectory)
        {
            logger.Debug("Trying to delete previous version of updater shadow copy.");

            if (copyDirectory.Exists)
            {
                copyDirectory.Delete(true);
                logger.Debug("Updater shadow copy deleted.");
            }
        }

        private IDirectoryInfo GetSwaDirectory()
        {
            // The entry assembly of the running process decides both where the updater is read
            // from and where its copy goes.
            var assemblyPath = assembly.GetEntryAssembly().Location;

            return directoryInfoFactory.Create(Path.GetDirectoryName(assemblyPath));
        }

        private string GetUpdaterPath()
        {
            return Path.Combine(GetSwaDirectory().FullName, UpdaterExeName);
        }

        private IDirectoryInfo GetCopyDirectory()
        {
            var swaDirectoryInfo = GetSwaDirectory();
            var administrationDirectoryInfo = swaDirectoryInfo.Parent;
            var copyDirectoryPath = Path.Combine(administrationDirectoryInfo.FullName, UpdaterCopyDirectory);

            return directoryInfoFactory.Create(copyDirectoryPath);
        }
    }
}
