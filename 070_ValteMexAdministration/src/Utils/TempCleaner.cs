/*
 * Runs a temp-folder inspection that is gated by the AllowTempClean setting. TryClean checks the
 * setting, StartClean builds the ValteMex folder path under Path.GetTempPath, and Clean counts
 * files and folders there recursively and logs the counts. Exceptions from these steps end in a
 * logged error inside TryClean rather than reaching the caller.
 */
using System;
using System.IO;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector;
using SystemInterface.IO;

namespace ValteMex.Administration.Utils
{
    /// <summary>
    /// Inspects the ValteMex folder under the user temp path; it logs file and folder counts but
    /// deletes nothing.
    /// </summary>
    public class TempCleaner : ITempCleaner
    {
        private readonly IOrionSettingsProvider orionSettingsProvider;
        private readonly ILogger logger;
        private readonly IDirectoryInfoFactory directoryInfoFactory;

        public TempCleaner(Func<Type, ILogger> loggerFactory, IDirectoryInfoFactory directoryInfoFactory, IOrionSettingsProvider orionSettingsProvider)
        {
            Require.NotNull(orionSettingsProvider, nameof(orionSettingsProvider));
            Require.NotNull(directoryInfoFactory, nameof(directoryInfoFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.directoryInfoFactory = directoryInfoFactory;
            this.orionSettingsProvider = orionSettingsProvider;
            this.logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Catches every exception, so an error here is logged instead of reaching the scheduled
        /// job that calls this method.
        /// </summary>
        public void TryClean()
        {
            try
            {
                if (this.IsCleaningAllowed())
                    this.StartClean();
            }
            catch (Exception ex)
            {
                this.logger.Error("Error when trying to clean temporary files", ex);
            }
        }

        private void StartClean()
        {
            // Stays null when building the path or the wrapper throws. That error is logged and
            // Clean is skipped.
            IDirectoryInfo directory = null;
            try
            {
                string tempDir = Path.Combine(Path.GetTempPath(), "ValteMex");
                directory = this.directoryInfoFactory.Create(tempDir);
            }
            catch (Exception ex)
            {
                this.logger.Error("Error getting temp directory", ex);
            }

            if (directory != null)
                this.Clean(directory);
        }


        private void Clean(IDirectoryInfo directory)
        {
            // A missing folder is logged as a warning, not an error, and nothing is counted.
            if (!directory.Exists)
            {
                this.logger.Warn("Directory " + directory.FullName + " do not exist, nothing to clear.");
                return;
            }

            this.logger.Info("Starting clean - temp directory selected: " + directory.FullName);
            // Counting with AllDirectories walks the whole tree. Any exception from that walk is
            // caught in TryClean.
            int filesCount = directory.GetFiles("*.*", SearchOption.AllDirectories).Length;
            this.LogBeforeCleaning(directory, allFilesCount: filesCount);

            this.logger.Info("Temp directory clean up is disabled in this version of SWA.");;
        }

        private bool IsCleaningAllowed()
        {
            bool tempCleanerAllowed = this.orionSettingsProvider.GetAllowTempClean();
            if (!tempCleanerAllowed)
                this.logger.Info("Skipping temporary files clean service - Orion setting 'AllowTempClean' is false.");

            return tempCleanerAllowed;
        }

        private void LogBeforeCleaning(IDirectoryInfo directory, int allFilesCount)
        {
            // The folder count is recursive as well, so nested folders are included in the logged
            // total.
            int dirCount = directory.GetDirectories("*.*", SearchOption.AllDirectories).Length;

            this.logger.Info($"In temp directory exists: {allFilesCount} files and {dirCount} directories");
        }
    }
}
