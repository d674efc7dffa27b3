/*
 * Brings a website in line with the prepared packaging tasks. It first deletes the files of every
 * previously committed task, from the web root or from the compiled root, and then clears the
 * committed records. Next it deploys the non-compiled prepared tasks into the web root and, unless
 * compiled output is disabled, the compiled tasks package by package into the compiled root. Each
 * deployment records a new committed task through the task manager with a rising order number, and
 * progress is reported after every task with a running index against one precomputed total.
 */
using System;
using System.IO;
using System.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.Website;
using ValteMex.Logging;

namespace ValteMex.Packaging.Core.PostActions.Website
{
    public class WebsiteManager
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Retries is the total number of write attempts per file, not the number of repeats;
        /// attempts are spaced RetryDelayMillis apart.
        /// </summary>
        internal static readonly long Retries = 50;
        internal static readonly long RetryDelayMillis = 100;

        public void UpdateWebsite(UpdateWebsiteContext updateWebsiteContext)
        {
            // NullProgressReporter.Instance is passed so that callers without a reporter still
            // pass the null check below.
            UpdateWebsite(updateWebsiteContext, NullProgressReporter.Instance);
        }

        public void UpdateWebsite(UpdateWebsiteContext updateWebsiteContext, IProgressReporter progressReporter)
        {
            if (progressReporter == null)
            {
                throw new ArgumentNullException("progressReporter");
            }

            log.Info("Starting website update for packages ...");
            log.InfoFormat("Webroot {0} is located at {1}.", updateWebsiteContext.WebRootPath, Path.GetFullPath(updateWebsiteContext.WebRootPath));
            IVariableProvider variableProvider = updateWebsiteContext.VariableReplacement;

            // For the three disable switches, only the presence of the variable counts, whatever
            // its value; the ignore-conflicts switch below needs the value "true", ignoring case.
            bool disableAll = variableProvider.GetVariableValue(PackagingVariables.Packaging.Internal.DisableUpdateAll).HasValue;
            bool disableAspx = variableProvider.GetVariableValue(PackagingVariables.Packaging.Internal.DisableUpdateWebsite).HasValue;
            bool disableCompiled = variableProvider.GetVariableValue(PackagingVariables.Packaging.Internal.DisableUpdateWebsiteCompiled).HasValue;
            Maybe<string> ignoreConflictsInAspxDir = variableProvider.GetVariableValue(PackagingVariables.Packaging.Internal.PrecompiledIgnoreDeploymentConflicts);
            bool precompiledAspxIgnoreConflicts = ignoreConflictsInAspxDir.HasValue && string.Equals(ignoreConflictsInAspxDir.Value, "true", StringComparison.OrdinalIgnoreCase);
            // A null compiled root forces compiled output to be treated as disabled.
            disableCompiled |= updateWebsiteContext.WebCompiledRootPath == null;
            if (disableAll || disableAspx)
            {
                log.WarnFormat("Packaging system for website disabled because of variable {0} or {1}.", PackagingVariables.Packaging.Internal.DisableUpdateAll, PackagingVariables.Packaging.Internal.DisableUpdateWebsite);
                // Returning here leaves the website, the committed records and
                // CompiledWebsiteFailed untouched.
                return;
            }

            ICommittedTask[] committedTasks = updateWebsiteContext.TaskManager.GetAllCommittedTasks().ToArray();
            log.InfoFormat("Loaded information about already committed tasks ({0})", committedTasks.Length);
            IPreparedTask[] preparedTasks = updateWebsiteContext.PreparedTaskManager.GetAllPreparedTasks().ToArray();
            log.InfoFormat("Loaded information about all prepared tasks ({0})", preparedTasks.Length);

            // Every committed task and every deployed prepared task advances the index once; for
            // example, 3 committed and 5 prepared tasks, 2 of them compiled, give 3 + 3 = 6 when
            // compiled output is disabled and 3 + 5 = 8 otherwise.
            int totalTasks = committedTasks.Length + (disableCompiled ? preparedTasks.Count(t => !t.Compiled) : preparedTasks.Length);
            int taskIndex = 0;
            log.InfoFormat("Removing previous items ({0}) ...", committedTasks.Length);

            foreach (ICommittedTask committedTask in committedTasks)
            {
                string package = committedTask.Package.Value;
                log.InfoFormat("Removing items for package {0}", package);
                string rootPath = updateWebsiteContext.WebRootPath;

                if (committedTask.Compiled)
                {
                    rootPath = updateWebsiteContext.WebCompiledRootPath;
                }

                foreach (string file in committedTask.Files)
                {
                    // Without a compiled root path, compiled output counts as disabled and its files are left.
                    if (rootPath == null) continue;
                    // Throws if the stored path resolves outside the root, which stops the whole
                    // update.
                    string path = CombineWithinFolder(rootPath, file);
                    if (updateWebsiteContext.FileSystem.FileExists(path))
                    {
                        try
                        {
                            log.VerboseFormat("Removing file {0} from location {1}.", file, rootPath);
                            updateWebsiteContext.FileSystem.DeleteFile(path);
                        }
                        catch (Exception ex)
                        {
                            log.Error("Cannot delete file from website: " + file + " at location " + path, ex);
                            // Rethrowing aborts the update before RemoveAllCommittedTasks runs, so
                            // the committed records survive and the removal is repeated on the
                            // next run.
                            throw;
                        }
                    }
                }

                progressReporter.OnProgress(OperationType.WebsiteCommittedTask, package, ++taskIndex, totalTasks);
            }

            log.Info("Removing information about already committed tasks ...");
            // Records are cleared only after all old files are gone; DeployPreparedTask then adds
            // a fresh record for each task it deploys.
            updateWebsiteContext.TaskManager.RemoveAllCommittedTasks();

            // One counter spans both deploy loops, so compiled tasks get orders after all regular
            // ones; for example, 3 regular tasks take 1 to 3 and the first compiled task takes 4.
            int order = 0;
            log.Info("Deploying prepared tasks for regular website ...");
            foreach (IPreparedTask preparedTask in preparedTasks.Where(n => !n.Compiled))
            {
                string package = preparedTask.Package.Value;
                log.InfoFormat("Deploying items for package {0}", package);
                // The regular website always allows overwriting, so later tasks replace files
                // written by earlier ones.
                DeployPreparedTask(updateWebsiteContext, ++order, preparedTask, updateWebsiteContext.WebRootPath, true);
                progressReporter.OnProgress(OperationType.WebsitePreparedTask, package, ++taskIndex, totalTasks);
            }

            if (disableCompiled)
            {
                log.Info("Compiled website is skipped");
                // Skipping compiled output is reported to the caller as a failed compiled website.
                updateWebsiteContext.CompiledWebsiteFailed = true;
                log.Info("Website update for packages finished.");
                return;
            }

            log.Info("Deploying prepared tasks for compiled website ... ");
            // Sorting by Federated before grouping puts non-federated tasks (false) first within
            // each package, because GroupBy keeps element order; since federated tasks skip files
            // that already exist, files from non-federated tasks take precedence.
            foreach (var packageTask in preparedTasks.OrderBy(n=>n.Federated).GroupBy(n => n.Package))
            {
                // The package is flagged as failed but its compiled tasks, if any, are still
                // deployed.
                if (!CompiledWebsiteSupported(packageTask))
                {
                    log.ErrorFormat("Precompiled website is not present for package {0}", packageTask.Key);
                    updateWebsiteContext.CompiledWebsiteFailed = true;
                }

                foreach (IPreparedTask preparedTask in packageTask.Where(n => n.Compiled))
                {
                    string package = preparedTask.Package.Value;
                    log.InfoFormat("Deploying compiled items for package {0}", package);
                    // Into the compiled root, existing files are overwritten only when the
                    // ignore-conflicts variable is "true"; otherwise a clash throws.
                    DeployPreparedTask(updateWebsiteContext, ++order, preparedTask, updateWebsiteContext.WebCompiledRootPath, precompiledAspxIgnoreConflicts);
                    progressReporter.OnProgress(OperationType.WebsitePreparedTask, package, ++taskIndex, totalTasks);
                }
            }

            log.Info("Website update for packages finished.");
        }

        /// <summary>
        /// Combines the paths and throws an IOException unless the full path lies under the folder;
        /// for example, folder "C:\web" with file "..\x.txt" resolves to "C:\x.txt" and throws.
        /// </summary>
        private static string CombineWithinFolder(string folder, string file)
        {
            string path = Path.Combine(folder, file);
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator keeps a sibling such as "C:\web2" from passing the prefix
            // check for "C:\web"; an empty folder means the current directory, and the comparison
            // ignores case.
            string prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("File " + file + " is outside of folder " + folder + ".");
            }

            return path;
        }

        /// <summary>
        /// Groups tasks by ITaskName.Name, with unnamed tasks sharing the empty name, and returns
        /// true only if every group has a compiled task; null gives false and an empty sequence
        /// gives true.
        /// </summary>
        internal static bool CompiledWebsiteSupported(System.Collections.Generic.IEnumerable<IPreparedTask> tasks)
        {
            if (tasks == null) return false;
            return tasks
                .GroupBy(t=> (t as ITaskName)?.Name ?? string.Empty)
                .All(g=> g.Any(t => t.Compiled));
        }

        internal static void DeployPreparedTask(UpdateWebsiteContext updateWebsiteContext, int order,  IPreparedTask preparedTask, string websiteFolder, bool allowOverwrite)
        {
            var taskWithName= preparedTask as ITaskName;
            string taskName = taskWithName != null ? taskWithName.Name : preparedTask.Package.ToString();
            log.InfoFormat("Deploying website package {0} into {1}", taskName, websiteFolder);
            
            // The committed record is added before any file is copied, so it exists even if
            // copying fails and the files can be removed on the next run.
            updateWebsiteContext.TaskManager.AddTask(preparedTask, order);

            // All copies for the task happen inside the scope returned by StartCopyFiles, which is
            // disposed after the last file or on an exception.
            using (preparedTask.StartCopyFiles())
            {
                foreach (string file in preparedTask.GetFileList())
                {
                    string path = CombineWithinFolder(websiteFolder, file);
                    string dir = Path.GetDirectoryName(path);

                    log.VerboseFormat("Deploying file {0} to location {1}.", file, path);
                    updateWebsiteContext.FileSystem.EnsureDirectoryExists(dir);
                    // Existence is checked after the directory is ensured and before any write.
                    bool existing = File.Exists(path);

                    // Federated tasks silently keep any existing file, even when overwriting is
                    // not allowed.
                    if (preparedTask.Federated && existing) continue;

                    if(!allowOverwrite && existing) throw new IOException("File " + path + " already exist!");

                    long remainingRetries = Retries;
                    // The check uses the count before decrementing, so there are at most 50
                    // attempts with 49 pauses of 100 ms, about 4.9 seconds in all.
                    while (remainingRetries-- > 0)
                    {
                        try
                        {
                            using (var stream = updateWebsiteContext.FileSystem.OpenOrCreateFileForWriting(path))
                            {
                                log.Debug("Copying file: " + file + " to " + path);
                                preparedTask.CopyFileDataToStream(file, stream);
                            }

                            break;
                        }
                        catch (Exception e)
                        {
                            // After the last failed attempt the counter is 0, so the error is
                            // logged and rethrown, which ends the update.
                            if (remainingRetries > 0)
                            {
                                log.Debug(string.Format("Problem writing {0} from {1}, {2} attempts remaining ", path, preparedTask.Package, remainingRetries));
                                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(RetryDelayMillis));
                            }
                            else
                            {
                                log.Error(string.Format("Problem writing {0} from {1}", path, preparedTask.Package), e);
                                throw;
                            }
                        }
                    }
                }
            }
        }
    }
}
