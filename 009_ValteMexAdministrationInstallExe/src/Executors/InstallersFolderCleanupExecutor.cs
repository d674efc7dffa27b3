/*
 * Deletes stale installer files from the local installers folder while keeping the ones the
 * current installation still needs. Execute gathers install chain items for the requirements of
 * every detected installed package, plus the injected install chain. It maps them to local
 * installer paths, keeps only the newest versions of each product, and treats those paths as
 * protected. Any other file in the folder is deleted unless its name matches the keep list in
 * FileShouldBeIgnored. Failures are logged as warnings, and the observable completes either way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    internal class InstallersFolderCleanupExecutor : ExecutorBase
    {
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IInstalledPackagesDetector installedPackagesDetector;
        private readonly IProductModelSelector productModelSelector;
        private readonly IInstallChainItemProvider installChainItemProvider;
        private readonly IRequirementsProvider requirementsProvider;
        private readonly IFile file;
        private readonly IDirectory directory;
        private readonly IEnumerable<Common.ObjectModel.InstallChainItem> installChain;
        private readonly ILogger log;

        public InstallersFolderCleanupExecutor(IInstallerPathsProvider installerPathsProvider,
                                               IInstalledPackagesDetector installedPackagesDetector,
                                               IProductModelSelector productModelSelector,
                                               IInstallChainItemProvider installChainItemProvider,
                                               IRequirementsProvider requirementsProvider,
                                               Func<Type, ILogger> loggerFactory,
                                               IFile file,
                                               IDirectory directory,
                                               ITranslator translator,
                                               IEnumerable<Common.ObjectModel.InstallChainItem> installChain) : base(translator, null)
        {
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(installedPackagesDetector, nameof(installedPackagesDetector));
            Require.NotNull(productModelSelector, nameof(productModelSelector));
            Require.NotNull(installChainItemProvider, nameof(installChainItemProvider));
            Require.NotNull(file, nameof(file));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(installChain, nameof(installChain));
            Require.NotNull(requirementsProvider, nameof(requirementsProvider));

            this.installerPathsProvider = installerPathsProvider;
            this.installedPackagesDetector = installedPackagesDetector;
            this.productModelSelector = productModelSelector;
            this.installChainItemProvider = installChainItemProvider;
            this.requirementsProvider = requirementsProvider;
            this.file = file;
            this.directory = directory;
            this.installChain = installChain;
            log = loggerFactory.Invoke(GetType());
        }

        public override void Abort()
        { }

        /// <summary>
        /// There is no SubscribeOn here, so the whole cleanup runs synchronously on the thread that
        /// connects the published observable.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(observer =>
            {
                log.Debug("Installers Folder Cleanup Executor started.");
                try
                {
                    // Requirements come from the packages currently detected as installed; the
                    // products being installed are added separately from installChain.
                    var requirements = requirementsProvider.GetAllRequirements(installedPackagesDetector.DetectAllInstalledPackages(productModelSelector));
                    // isForUpgrade false selects the regular chain item for each requirement.
                    // Virtual items and .NET Framework resources are dropped, so their files get
                    // no protection, and items whose local path comes back null are removed.
                    var requirementsInstallFiles = requirements.SelectMany(pm => installChainItemProvider.GetInstallChainItem(pm, isForUpgrade: false))
                                          .Where(ici => !ici.IsVirtual && !(ici.ResourceType == ResourceType.NetFrameworkResource)).Select(ici => new ProductInstallationFile { ProductId = ici.ProductId, ProductVesrion = ici.ProductVersion, ResourceType = ici.ResourceType, InstallerPath = installerPathsProvider.TransformToLocalInstallersPath(ici.ToDownloadResource())})
		                                  .Where(x => x.InstallerPath != null).ToList();

                    // The same mapping is applied to the injected chain, but null paths are not
                    // filtered here; a null path simply matches no file in the folder.
                    var procutInstallFiles = installChain.Where(x => !x.IsVirtual && !(x.ResourceType == ResourceType.NetFrameworkResource)).Select(x => new ProductInstallationFile { ProductId = x.ProductId, ProductVesrion = x.ProductVersion, ResourceType = x.ResourceType, InstallerPath = installerPathsProvider.TransformToLocalInstallersPath(x.ToDownloadResource())}).ToList();

                    // ProductInstallationFile does not override equality, so Union compares by
                    // reference and keeps equal-valued entries from both lists. The final Distinct
                    // removes repeated paths. The query is deferred and is evaluated again each
                    // time it is enumerated.
                    IEnumerable<string> filesToBeIgnored = requirementsInstallFiles
                                                            .Union(procutInstallFiles).GroupBy(x => x.ProductId)
                                                            .SelectMany(g => g.Where(el =>
                                                                            {
                                                                                // For each product, msiVersion is the highest MSI
                                                                                // version. otherVersion is the highest EXE version
                                                                                // when an MSI exists, and otherwise the highest
                                                                                // non-MSI version; Max gives null for an empty set.
                                                                                // An entry is kept if its version equals
                                                                                // otherVersion, or equals msiVersion when that is
                                                                                // newer or otherVersion is null. Example: MSI 1.0,
                                                                                // MSI 2.0 and EXE 1.5 protect 2.0 and 1.5 but leave
                                                                                // the MSI 1.0 path exposed. MSI 1.0 with EXE 2.0
                                                                                // protects only the 2.0 entries.
                                                                                var msiVersion = g.Where(m => m.ResourceType == ResourceType.Msi).Max(v => v.ProductVesrion);
                                                                                var otherVersion = msiVersion == null
                                                                                    ? g.Where(m => m.ResourceType != ResourceType.Msi).Max(v => v.ProductVesrion)
                                                                                    : g.Where(m => m.ResourceType == ResourceType.Exe).Max(v => v.ProductVesrion);
                                                                                return el.ProductVesrion == otherVersion || msiVersion != null && (otherVersion == null || msiVersion > otherVersion) && el.ProductVesrion == msiVersion;
                                                                            })
                                                                            .Select(p => p.InstallerPath)).Distinct();

                    LogFilesList("InstallersFolderCleanupExecutor detected following current installation files:", filesToBeIgnored);
                    
                    var filesFromLocalInstallersFolder = new List<string>();
                    // When the folder is missing the list stays empty and nothing is deleted.
                    if (directory.Exists(installerPathsProvider.InstallersLocation))
                    {
                        filesFromLocalInstallersFolder.AddRange(directory.EnumerateFiles(installerPathsProvider.InstallersLocation, "*"));
                    }

                    // Except matches paths by exact, case-sensitive string equality, so a file is
                    // protected only when its transformed path is spelled exactly like the
                    // enumerated one. This query is also deferred and runs once for logging and
                    // again for deletion.
                    var filesToBeCleaned = filesFromLocalInstallersFolder.Except(filesToBeIgnored).Where(x => !FileShouldBeIgnored(x));

                    // log in debug every file included in filesToBeCleaned list
                    LogFilesList("InstallersFolderCleanupExecutor detected following installation files that will be removed:", filesToBeCleaned);
                    foreach (string path in filesToBeCleaned)
                    {
                        // Each delete has its own try, so one failing file logs a warning and the
                        // loop moves on to the rest.
                        try
                        {
                            file.Delete(path);
                            log.Info($"Deleted {path}");
                        }
                        catch (Exception)
                        {
                            log.WarnFormat("Error when deleting {0} during cleanup.", path);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while building the lists or reading the folder ends the cleanup
                    // early. It is logged as a warning, and execution still falls through to
                    // completion.
                    log.Warn("Installers Folder Cleanup Executor failed. Skiping installers folder cleanup.", ex);
                }
                log.Debug("Installers Folder Cleanup Executor finished.");
                observer.OnCompleted();
                return Disposable.Create(() =>
                {
                    log.Debug("InstallersFolderCleanupExecutor executor has unsubscribed");
                });
            }).Publish();
        }

        /// <summary>
        /// A file is kept when its name is empty or matches the keep list. The extension checks use
        /// the default case-sensitive EndsWith, so "a.JSON" is not kept by them. The prefix checks
        /// ignore case, so "sqlserver.exe" and "vcredist_x64.exe" are kept.
        /// </summary>
        private bool FileShouldBeIgnored(string path)
        {
            var fileName = Path.GetFileName(path);

            return  string.IsNullOrEmpty(fileName) ||
                    fileName.EndsWith(".json") || // do not clean requirements json list
                    fileName.EndsWith(".zip") || // do not clean zip files
                    fileName.EndsWith(".xml") ||
                    fileName.StartsWith("ValteMex.Installer", StringComparison.InvariantCultureIgnoreCase) || // do not clean installer package
                    fileName.StartsWith("VCREDIST", StringComparison.InvariantCultureIgnoreCase) || // do not clean redistributable
                    fileName.StartsWith("SQL", StringComparison.InvariantCultureIgnoreCase); // do not clean product prerequisites
        }

        /// <summary>
        /// Does nothing for null or empty input; otherwise it writes one debug entry with the
        /// message followed by one line per file. Any() and the foreach each enumerate files, so a
        /// deferred query runs twice.
        /// </summary>
        private void LogFilesList(string message, IEnumerable<string> files)
        {
            if (files == null || !files.Any())
            {
                return;
            }

            var filesInfo = new StringBuilder();
            filesInfo.AppendLine(message);
            foreach (var f in files)
            {
                filesInfo.AppendLine(f);
            }

            log.Debug(filesInfo.ToString());
        }

        /// <summary>
        /// A plain field holder with reference equality; ProductVesrion is compared through
        /// Version's value operators in the grouping above.
        /// </summary>
        private class ProductInstallationFile
        {
            public string ProductId;
            public Version ProductVesrion;
            public ResourceType ResourceType;
            public string InstallerPath;
        }
    }
}
