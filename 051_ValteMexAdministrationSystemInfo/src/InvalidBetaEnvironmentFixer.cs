/*
 * Detects an environment flagged as beta even though no installed product or component is at the
 * beta stage, and clears the flag. FixEnvironmentIfNeeded compares the stages reported by
 * ICurrentSetupInfo with the beta marker reported by IIsBetaInstalledDetector. When the marker is
 * present without any beta package, it first resets the database setting and then deletes the
 * beta.txt file under the install path. Each removal step catches and logs its own exceptions, so
 * a database failure does not prevent the file removal and neither step throws to the caller.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;

using SystemInterface.IO;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class InvalidBetaEnvironmentFixer : IInvalidBetaEnvironmentFixer
    {
        /// <summary>
        /// Sets the 'Database-Beta-Blocker' setting to 0 rather than deleting its row.
        /// </summary>
        private const string RemoveBetaFlagQuery = "UPDATE [dbo].[Settings] SET [CurrentValue] = 0 WHERE [SettingID] = 'Database-Beta-Blocker'";

        private readonly IIsBetaInstalledDetector isBetaInstalledDetector;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IOrionConfigurationProvider orionConfigurationProvider;
        private readonly IDatabaseHelperWrapper dbHelper;
        private readonly IDirectory directory;
        private readonly IFile file;
        private readonly ILogger logger;

        #region Constructors

        public InvalidBetaEnvironmentFixer(
            IIsBetaInstalledDetector isBetaInstalledDetector,
            ICurrentSetupInfo currentSetupInfo,
            IOrionConfigurationProvider orionConfigurationProvider,
            IDatabaseHelperWrapper dbHelper,
            IDirectory directory,
            IFile file,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(isBetaInstalledDetector, nameof(isBetaInstalledDetector));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(orionConfigurationProvider, nameof(orionConfigurationProvider));
            Require.NotNull(dbHelper, nameof(dbHelper));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(file, nameof(file));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.isBetaInstalledDetector = isBetaInstalledDetector;
            this.currentSetupInfo = currentSetupInfo;
            this.orionConfigurationProvider = orionConfigurationProvider;
            this.dbHelper = dbHelper;
            this.directory = directory;
            this.file = file;
            logger = loggerFactory(GetType());
        }

        #endregion Constructors

        public void FixEnvironmentIfNeeded()
        {
            // Nothing is changed when a beta package is installed or when no beta marker is
            // present.
            if (IsEnvironmentIncorrectlyMarkedAsBeta())
            {
                logger.Warn("Environment is incorrectly marked as beta environment (there is no beta product or component but there is beta flag in database or beta.txt file on disk)."
                            + "Beta flag in database and beta.txt file will be now removed.");

                RemoveBetaEntryInDatabase();
                RemoveBetaFileFromDisk();
            }
        }

        private void RemoveBetaFileFromDisk()
        {
            try
            {
                // Stops without error when the install path cannot be read, is empty, or points to
                // a directory that no longer exists.
                if (!orionConfigurationProvider.TryGetInstallPath(out string installPath) || string.IsNullOrEmpty(installPath) || !directory.Exists(installPath))
                {
                    logger.Debug("Orion is not installed on local machine.");
                    return;
                }

                // The file is expected at Beta\beta.txt relative to the install path, and it is
                // deleted only if it exists.
                string path = Path.Combine(installPath, @"Beta\beta.txt");
                if (file.Exists(path))
                {
                    logger.Debug("Beta.txt file will be removed from location " + path);
                    file.Delete(path);
                }
                else
                {
                    logger.Debug("Beta.txt file does not exist in location " + path);
                }
            }
            catch (Exception e)
            {
                logger.Error($"Cannot remove beta.txt file from disk. Exception: {e}");
            }
        }

        private bool IsEnvironmentIncorrectlyMarkedAsBeta()
        {
            // Union merges products and components and drops duplicates by equality, so a package
            // reported in both lists is counted once.
            ProductModel[] allBetaPackages = currentSetupInfo.Products.Union(currentSetupInfo.Components)
                .Where(package => package.Stage == ProductStage.Beta).ToArray();

            bool isAnyBetaPackageInstalled = allBetaPackages.Any();
            bool isBetaMarkerPresent = isBetaInstalledDetector.IsBetaInstalled();

            logger.Debug("Checking if environment is not incorrectly marked as beta." +
                         $"Any beta package: {isAnyBetaPackageInstalled}, IsBetaInstalled: {isBetaMarkerPresent}");

            if (isAnyBetaPackageInstalled)
            {
                logger.Debug(
                    $"Beta packages installed: {string.Join(", ", allBetaPackages.Select(p => $"[{p.Name}, {p.Version}]"))}");
            }
            // Both operands are already computed, so the non-short-circuit & behaves like &&. The
            // result is true only for the combination of no beta package and a marker present.
            return !isAnyBetaPackageInstalled & isBetaMarkerPresent;
        }

        /// <summary>
        /// A failure to connect or execute is logged and swallowed, so the caller goes on to the
        /// file removal regardless.
        /// </summary>
        private void RemoveBetaEntryInDatabase()
        {
            try
            {
                using (var connection = dbHelper.CreateConnectionWithRefreshAndRetry())
                using (var command = dbHelper.CreateSqlCommand(RemoveBetaFlagQuery, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                logger.Error($"Cannot remove beta flag from db. Msg: {e}");
            }
        }
    }
}
