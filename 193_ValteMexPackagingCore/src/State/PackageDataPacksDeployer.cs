/*
 * Applies a package set to the file system in three passes: packages to uninstall have their files
 * deleted; packages to upgrade or downgrade (and, in repair mode, unchanged ones) have their old
 * files deleted and new files written; new packages have their files written. Deletion reads the
 * paths recorded in the installed package's entry and asks the uninstall strategy about each file.
 * Writing groups a package's data packs by directory, ensures each directory, then starts all
 * copies and waits for them. Each written package becomes an InstalledPackage holding its written
 * paths, which a later removal reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.State;
using ValteMex.Packaging.Core.Internal;

namespace ValteMex.Packaging.Core.State
{
    public class PackageDataPacksDeployer : IPackageDataPacksDeployer
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// When true, unchanged packages are also deleted and rewritten, and Deploy returns only
        /// the packages it wrote.
        /// </summary>
        private bool RepairUnchangedPackages { get; }

        /// <summary>
        /// Defaults to normal mode, in which unchanged packages are left alone.
        /// </summary>
        public PackageDataPacksDeployer()
            : this(false)
        {
        }

        /// <summary>
        /// Crates new instance that deploys data packages to file system.
        /// </summary>
        /// <param name="repairUnchangedPackages">If true also forces repair of already installed packages.
        /// For example, if data file has been change manually we can repair it to default state.</param>
        public PackageDataPacksDeployer(bool repairUnchangedPackages)
        {
            RepairUnchangedPackages = repairUnchangedPackages;
        }


        public IEnumerable<IInstalledPackageInfo> Deploy(PackageDataPacksDeployContext packageDataPacksDeployContext)
        {
            return Deploy(packageDataPacksDeployContext, NullProgressReporter.Instance);
        }

        /// <summary>
        /// The result holds one entry per written package, plus, outside repair mode, the existing
        /// entry of each unchanged package.
        /// </summary>
        public IEnumerable<IInstalledPackageInfo> Deploy(PackageDataPacksDeployContext packageDataPacksDeployContext, IProgressReporter progressReporter)
        {
            var resultList = new List<IInstalledPackageInfo>();

            // Materialized once, before any file changes, so every Single lookup below works on
            // the same snapshot of installed packages.
            var installedPackages = packageDataPacksDeployContext.InstalledPackagesProvider.GetAllInstalled().ToList();
            var packageSet = packageDataPacksDeployContext.PackageSet;

            // Item1 of each upgrade or downgrade entry is used both to find the installed entry by
            // PackageId and to fetch the replacement package from the provider.
            var toModify = packageSet.ToUpgrade.Select(item => item.Item1).Concat(packageSet.ToDowngrade.Select(item => item.Item1));
            if (RepairUnchangedPackages)
            {
                Log.Info("Repair mode requested - packages without change will be repaired too.");
                toModify = toModify.Concat(packageSet.WithoutChange);
            }

            var progressCounter = 0;
            // Materialized so the count and the loop share one enumeration.
            var packagesToModify = toModify.ToList();
            // Total steps for progress. For example, 2 uninstalls, 3 modifications and 1 install
            // give 6, and the counter is passed before incrementing, so reports run from 0 to 5.
            var toRemove = packageSet.ToUninstall.Count() + packagesToModify.Count + packageSet.ToInstall.Count();
            var uninstallStrategy = packageDataPacksDeployContext.UninstallStrategy;
            // Deletions run before any writes, so a path shared with a package written later ends
            // up holding the new file rather than being deleted afterwards.
            foreach (var packageId in packageSet.ToUninstall)
            {
                RemovePackageFiles(packageDataPacksDeployContext, installedPackages, packageId, uninstallStrategy);
                progressReporter.OnProgress(OperationType.Uninstall, packageId.PackageId.Value, progressCounter++, toRemove);
            }

            var provider = packageDataPacksDeployContext.PackageProvider;
            foreach (var packageToModify in packagesToModify)
            {
                // Old files are deleted before the new version is written, for the same reason as
                // the uninstall pass.
                RemovePackageFiles(packageDataPacksDeployContext, installedPackages, packageToModify, uninstallStrategy);
                InstallPackageFiles(packageDataPacksDeployContext, provider, packageToModify, resultList);
                progressReporter.OnProgress(OperationType.Modify, packageToModify.PackageId.Value, progressCounter++, toRemove);
            }

            foreach (var packageToInstall in packageSet.ToInstall)
            {
                InstallPackageFiles(packageDataPacksDeployContext, provider, packageToInstall, resultList);
                progressReporter.OnProgress(OperationType.Install, packageToInstall.PackageId.Value, progressCounter++, toRemove);
            }

            // In the repair mode we don't have packages already installed, we just return newly installed ones, i.e., those with fixed things.
            if (RepairUnchangedPackages)
            {
                return resultList;
            }

            foreach (var unchanged in packageSet.WithoutChange)
            {
                // Single throws unless exactly one installed entry has this PackageId.
                var installedPackageInfo = installedPackages.Single(item => item.PackageId == unchanged.PackageId);
                resultList.Add(installedPackageInfo);
            }

            return resultList;
        }

        /// <summary>
        /// The recorded paths come from AddFiles and include every data pack target, duplicates
        /// included.
        /// </summary>
        private void InstallPackageFiles(PackageDataPacksDeployContext context, IPackageProvider packageProvider, IPackageIdentifier packageIdentifier, List<IInstalledPackageInfo> resultList)
        {
            Maybe<IPackage> prepared = packageProvider.GetUnverifiedPackage(packageIdentifier);
            IEnumerable<string> allDeployedFiles = AddFiles(context, prepared);
            var installedPackageInfo = new InstalledPackage(prepared.Value.PackageInfo, allDeployedFiles);
            resultList.Add(installedPackageInfo);
        }

        /// <summary>
        /// Single throws if the package has no installed entry or has more than one.
        /// </summary>
        private static void RemovePackageFiles(PackageDataPacksDeployContext context, List<IInstalledPackageInfo> installedPackages, IPackageIdentifier packageIdentifier, IUninstallStrategyProvider uninstallStrategy)
        {
            RemoveFilesByStrategy(installedPackages.Single(item => item.PackageId == packageIdentifier.PackageId), context, uninstallStrategy);
        }

        private IEnumerable<string> AddFiles(PackageDataPacksDeployContext packageDataPacksDeployContext, Maybe<IPackage> prepared)
        {
            // Descending order by directory name places a deeper directory before its ancestors.
            // For example, "C:\d\x" sorts ahead of "C:\d".
            List<IGrouping<string, IPackageDataPack>> directoryList = prepared.Value.GetDataPacks().ToArray()
                .GroupBy(
                    p => Path.GetDirectoryName(p.TargetPath),
                    p => p
                ).OrderByDescending(e => e.Key).ToList();

            var taskList = new List<IEnumerable<Task>>();
            var writtenFiles = new List<IEnumerable<string>>();
            string parentDirectory = null;
            var fileSystem = packageDataPacksDeployContext.FileSystem;
            foreach (var parentWithFiles in directoryList)
            {
                string currentDirectory = parentWithFiles.Key;
                // A directory is skipped only when it is an ancestor of the directory ensured just
                // before it. For example, after "C:\d\x", IsParentDir("C:\d", "C:\d\x") finds '\'
                // at index 4 and the prefix, so "C:\d" is not ensured again.
                if (parentDirectory == null || !IsParentDir(currentDirectory, parentDirectory))
                {
                    fileSystem.EnsureDirectoryExists(currentDirectory);
                }
                parentDirectory = currentDirectory;

                var filesPerDirectory = parentWithFiles.GroupBy(e => e.TargetPath).ToList();
                // When several packs share one target path, only the last one is copied.
                if (filesPerDirectory.Any(g => g.Count() != 1))
                {
                    foreach (var multipleEntryFile in filesPerDirectory.Where(g => g.Count() != 1))
                    {
                        Log.Warn($"Multiple ({multipleEntryFile.Count()}) {multipleEntryFile.Key} entries in package, only using last one");
                    }
                }

                var dataPacksWithUniqueTargets = filesPerDirectory.Select(g => g.Last());
                // Select is lazy, so no copy starts here. The copies start when the sequences are
                // enumerated for WaitAll, after every directory has been ensured.
                taskList.Add(dataPacksWithUniqueTargets.Select(e => CopyPackToFileSystem(e, fileSystem)));
                writtenFiles.Add(parentWithFiles.Select(p => p.TargetPath));
            }

            // Blocks until all copies finish. If any copy faults, WaitAll throws an
            // AggregateException.
            Task.WaitAll(taskList.Flatten().ToArray());

            return writtenFiles.Flatten();
        }

        /// <summary>
        /// True only when childPath starts with parentPath and the next character is a directory
        /// separator. Equal paths and shorter child paths give '\0', and therefore false.
        /// </summary>
        private static bool IsParentDir(string parentPath, string childPath)
        {
            char slashAfterParent = childPath.Length > parentPath.Length ? childPath[parentPath.Length] : '\0';
            return (slashAfterParent == Path.AltDirectorySeparatorChar || slashAfterParent == Path.DirectorySeparatorChar) && childPath.StartsWith(parentPath);
        }

        private class InstalledPackage : IInstalledPackageInfo
        {
            private readonly IPackageInfo _packageInfo;
            public IEnumerable<string> DeployedDataPackPaths { get; }

            public IEnumerable<IConstraints> Constraints => _packageInfo.Constraints;

            public PackageID PackageId => _packageInfo.PackageId;

            public Version Version => _packageInfo.Version;

            public InstalledPackage(IPackageInfo packageInfo, IEnumerable<string> deployedPacks)
            {
                _packageInfo = packageInfo;
                // Copied into an array so the lazily flattened path sequence is enumerated only
                // once, at construction.
                DeployedDataPackPaths = deployedPacks.ToArray();
            }

            public override string ToString()
            {
                return _packageInfo + ", " + Version;
            }
        }

        private static void RemoveFilesByStrategy(IInstalledPackageInfo installed, PackageDataPacksDeployContext context, IUninstallStrategyProvider uninstallStrategy)
        {
            // Distinct keeps a path recorded twice from being deleted twice.
            installed.DeployedDataPackPaths.Distinct().RunAll(file => () =>
            {
                if (uninstallStrategy.KeepInstalledFile(installed, file))
                {
                    Log.InfoFormat("File {0} skipped due to uninstall rule", file);
                    return;
                }

                // Up to three delete attempts. Attempts one and two each fail with a one-second
                // sleep; after the third failure, attempts is 0, so the exception is logged and
                // rethrown. Only UnauthorizedAccessException is retried; other exceptions
                // propagate at once.
                int attempts = 3;
                var attemptTimeout = TimeSpan.FromSeconds(1);

                while (attempts-- > 0)
                {
                    try
                    {
                        context.FileSystem.DeleteFile(file);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        if (attempts > 0)
                        {
                            Log.InfoFormat("Retrying delete of {0} after {1} ms", file,
                                attemptTimeout.TotalMilliseconds);

                            Thread.Sleep(attemptTimeout);
                        }
                        else
                        {
                            Log.ErrorFormat("Unable to delete {0} after {1} retries, aborting operation", file,
                                3);

                            throw;
                        }

                        continue;
                    }

                    // Reached only after a successful delete, which ends the retry loop.
                    break;
                }
            });
        }

        private static async Task CopyPackToFileSystem(IPackageDataPack dataPack, IFileSystem fileSystem)
        {
            var finalPath = fileSystem.GetFullPath(dataPack.TargetPath);
            Log.TraceFormat("Writing {0}", finalPath);

            using (var outStream = fileSystem.OpenOrCreateFileForWriting(finalPath))
            using (var stream = dataPack.GetDataStream())
            {
                // ConfigureAwait(false) lets the continuation run without the captured
                // synchronization context, which matters because AddFiles blocks on these tasks
                // with Task.WaitAll.
                await stream.CopyToAsync(outStream).ConfigureAwait(false);
            }

            Log.TraceFormat("Writing complete {0}", finalPath);
        }
    }
}
