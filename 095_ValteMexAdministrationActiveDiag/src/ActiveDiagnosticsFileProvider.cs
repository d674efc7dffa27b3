/*
 * Produces a folder holding the diagnostics engine by extracting an MSI, either one stored beside
 * this assembly or one returned by the downloader. Extraction goes into a per-process,
 * per-AppDomain folder under the temp "swa" directory. Before each extraction, leftover "msi$"
 * folders whose hex process-id suffix matches no running process are deleted, while the current
 * process's folder is kept. Cleanup failures and extraction IOExceptions are logged at debug level
 * and swallowed, so a path is still returned when extraction did not happen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.System;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using SystemInterface.IO;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public class ActiveDiagnosticsFileProvider : IActiveDiagnosticsFileProvider
    {
        private readonly InstallerExtractor installerExtractor;
        private readonly IActiveDiagnosticsDownloader activeDiagnosticsDownloader;
        private readonly IPath pathUtils;
        private readonly IProcessStatics processUtils;
        private readonly IDirectoryInfoFactory dirFactory;
        private readonly IDiagnosticLog diagnosticsLogger;

        public ActiveDiagnosticsFileProvider(InstallerExtractor installerExtractor, IActiveDiagnosticsDownloader activeDiagnosticsDownloader, IPath pathUtils, IProcessStatics processUtils, IDirectoryInfoFactory dirFactory, IDiagnosticLog diagnosticsLogger)
        {
            Require.NotNull(installerExtractor, "installerExtractor");
            Require.NotNull(activeDiagnosticsDownloader, "activeDiagnosticsDownloader");
            Require.NotNull(pathUtils, "pathUtils");
            Require.NotNull(processUtils, "processUtils");
            Require.NotNull(dirFactory, "dirFactory");
            Require.NotNull(diagnosticsLogger, "diagnosticsLogger");
            this.installerExtractor = installerExtractor;
            this.activeDiagnosticsDownloader = activeDiagnosticsDownloader;
            this.pathUtils = pathUtils;
            this.processUtils = processUtils;
            this.dirFactory = dirFactory;
            this.diagnosticsLogger = diagnosticsLogger;
        }

        public string GetActiveEmbeddedDiagsInstallerPath()
        {
            // The MSI is expected in the same directory as the loaded assembly.
            var localInstallerPath = pathUtils.Combine(pathUtils.GetDirectoryName(GetType().Assembly.Location), "ValteMexActiveDiagnostics.msi");
            diagnosticsLogger.Debug($"ActiveDiagnostics MSI path: {localInstallerPath}");
            return ExtractActiveDiagsAndGetOutputPath(new Uri(localInstallerPath));
        }

        public string DownloadDiagnosticsEngine(InstallChainModel installChainModel)
        {
            var installerPath = activeDiagnosticsDownloader.Download(installChainModel);
            return ExtractActiveDiagsAndGetOutputPath(installerPath);
        }

        private string ExtractActiveDiagsAndGetOutputPath(Uri installerPath)
        {
            // Cleanup of stale folders runs on every extraction call, not once per process.
            var expandPath = GetCleanedExpandPath();
            // The AppDomain id is written as uppercase hex with a trailing separator, for example
            // id 26 gives "1A\". The separator makes the combined path end as a directory, and the
            // AppDomain id keeps two domains in one process from sharing a folder.
            var subDir = new StringBuilder(AppDomain.CurrentDomain.Id.ToString("X")).Append(pathUtils.DirectorySeparatorChar).ToString();
            var outputPath = new Uri(pathUtils.Combine(expandPath, subDir));

            try
            {
                installerExtractor.ExtractFiles(installerPath, outputPath);
            }
            catch (IOException ex)
            {
                diagnosticsLogger.Debug($"Cannot extract ActiveDiagnostics MSI");
                diagnosticsLogger.Debug(ex);
            }

            // The returned path is built the same way whether or not extraction succeeded.
            var finalOutputPath = pathUtils.Combine(outputPath.LocalPath, "ValteMex\\Orion\\ActiveDiagnostics");
            diagnosticsLogger.Debug($"ActiveDiagnostics path: {finalOutputPath}");
            return finalOutputPath;
        }

        private string GetCleanedExpandPath()
        {
            // The current process id comes from Process directly, while other ids come through
            // processUtils. Seeding the set with the current id keeps this process's own folder
            // even if listing processes fails.
            var currentPID = Process.GetCurrentProcess().Id;
            ISet<int> processes = new HashSet<int> { currentPID };
            var expandPath = pathUtils.Combine(pathUtils.GetTempPath(), "swa");
            try
            {
                var expandDir = dirFactory.Create(expandPath);
                // When the "swa" folder does not exist, no cleanup is attempted.
                if (expandDir.Exists)
                {
                    //gather processes to keep directories
                    CollectExistingProcessIds(processes);

                    foreach (var subDir in expandDir.GetDirectories())
                    {
                        if (subDir.Exists)
                        {
                            // Only folders named with the "msi$" prefix are candidates for
                            // removal; other folders under "swa" are left alone.
                            if (subDir.Name.StartsWith("msi$") && !OwningProcessExists(subDir, processes))
                            {
                                RemoveDirectoryEntries(subDir);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                diagnosticsLogger.Debug($"Cannot cleanup ActiveDiagnostics expand path");
                diagnosticsLogger.Debug(ex);
            }
            // The process id is written as lowercase hex padded to at least four digits. For
            // example, id 300 gives "msi$012c" and id 70000 gives "msi$11170"; OwningProcessExists
            // reads these names back.
            return pathUtils.Combine(expandPath, string.Format("{0}{1:x4}", "msi$", currentPID));
        }


        /// <summary>
        /// Takes the text after the last '$' and parses it as invariant-culture hex, so "msi$012c"
        /// yields 300. A suffix that is not hex, or any exception, returns false, which marks the
        /// folder for deletion. If the process list could not be collected, the set holds only the
        /// current id, so every other "msi$" folder counts as orphaned.
        /// </summary>
        private bool OwningProcessExists(IDirectoryInfo subDirectory, ISet<int> processes)
        {
            try
            {
                var lastFragment = subDirectory.Name.Split('$').Last();
                int owningPID;
                if (int.TryParse(lastFragment, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out owningPID))
                {
                    return processes.Contains(owningPID);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                diagnosticsLogger.Debug($"Cannot cleanup ActiveDiagnostics expand path");
                diagnosticsLogger.Debug(ex);
                return false;
            }
        }

        private void CollectExistingProcessIds(ISet<int> processes)
        {
            try
            {
                // On failure the set keeps the ids it already held, which includes at least the
                // current process id.
                processes.UnionWith(processUtils.GetProcesses().Select(p => p.Id));
            }
            catch (Exception ex)
            {
                diagnosticsLogger.Debug($"Cannot cleanup ActiveDiagnostics expand path");
                diagnosticsLogger.Debug(ex);
            }
        }

        private void RemoveDirectoryEntries(IDirectoryInfo directory)
        {
            // Files are removed one at a time first, so that a recursive delete that fails part
            // way leaves fewer files behind.
            RemoveFilesRecursively(directory);
            try
            {
                directory.Delete(true);
            }
            catch (Exception ex)
            {
                diagnosticsLogger.DebugFormat("Cannot cleanup ActiveDiagnostics expand path {0}", directory);
                diagnosticsLogger.Debug(ex);
            }
        }

        /// <summary>
        /// remove all file first recursively to minimize the number of leftover file+extracted paths
        /// </summary>
        private void RemoveFilesRecursively(IDirectoryInfo directory)
        {
            try
            {
                // If enumerating the files throws, nothing is deleted here, but the recursive
                // directory delete is still attempted afterwards.
                var allFiles = directory.GetFiles("*.*", SearchOption.AllDirectories);

                // deepest paths first
                Array.Sort(allFiles, (x, y) => -StringComparer.OrdinalIgnoreCase.Compare(x.FullName, y.FullName));

                foreach (var file in allFiles)
                {
                    try
                    {
                        // Each failed delete is logged and the loop moves on, so one locked file
                        // does not stop the rest from being removed.
                        file.Delete();
                    }
                    catch (Exception ex)
                    {
                        diagnosticsLogger.DebugFormat("Cannot cleanup ActiveDiagnostics path {0}", file);
                        diagnosticsLogger.Debug(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                diagnosticsLogger.DebugFormat("Cannot cleanup ActiveDiagnostics expand path {0}", directory);
                diagnosticsLogger.Debug(ex);
            }
        }
    }


}
