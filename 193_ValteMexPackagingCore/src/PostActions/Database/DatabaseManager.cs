/*
 * Runs the SQL lifecycle scripts of packages against the database in four passes. The passes are
 * BeforeAction for every previously committed task, Uninstall for committed packages that are no
 * longer installed, Install for the current packages that have prepared tasks, and AfterAction for
 * those same packages. Between the Uninstall and Install passes it clears all committed records.
 * It then records each installed task again with its traversal position, so that the next run can
 * replay the Before and Uninstall scripts in reverse order. Any variable value for either disable
 * variable skips the whole update.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.Database;
using ValteMex.Packaging.Contract.State;
using ValteMex.Packaging.Core.PostActions.Database;

namespace ValteMex.Packaging.Core.PostActions.Database
{
    public class DatabaseManager
    {
        private static Log log = new Log();

        public void UpdateDatabase(UpdateDatabaseContext updateDatabaseContext)
        {
            log.Info("Starting database update for packages ...");

            var disableUpdatePackagingAll = updateDatabaseContext.VariableProvider
                                                .GetVariableValue(global::ValteMex.Packaging.Contract.PackagingVariables.Packaging.Internal.DisableUpdateAll).HasValue;
            var disableUpdatePackagingForDatabase = updateDatabaseContext.VariableProvider
                                                        .GetVariableValue(global::ValteMex.Packaging.Contract.PackagingVariables.Packaging.Internal.DisableUpdateDatabase).HasValue;

            if (disableUpdatePackagingAll || disableUpdatePackagingForDatabase)
            {
                log.WarnFormat("Packaging system for database disabled because of variable {0} or {1}.", PackagingVariables.Packaging.Internal.DisableUpdateAll, PackagingVariables.Packaging.Internal.DisableUpdateDatabase);
                return;
            }

            var installedPackages = updateDatabaseContext.InstalledPackageProvider.GetAllInstalled().Select(item => item.PackageId).ToArray();

            // Made into an array because it is enumerated twice, in the BeforeAction loop and the
            // Uninstall loop.
            var committedTasks = updateDatabaseContext.TaskManager.GetAllCommittedTasks().ToArray();

            // Not materialized here. FirstOrDefault is evaluated against it once per visited
            // package.
            var preparedTasks = updateDatabaseContext.PreparedTaskManager.GetAllPreparedTasks();

            log.Info("Executing BeforeAction script for currently installed packages ...");

            // Runs for every committed package, whether it is kept or removed, starting from the
            // highest order. Orders 1, 2 and 3 therefore run as 3, 2, 1, the reverse of the
            // previous install sequence.
            foreach (ICommittedTask task in committedTasks.OrderByDescending(item => item.Order))
            {
                if (task.BeforeActionSqlScript != null)
                {
                    log.Info("BeforeAction script for package " + task.Package);
                    log.Debug("Script text\n" + task.BeforeActionSqlScript);
                    updateDatabaseContext.DbExecutor.ExecuteSQL(task.BeforeActionSqlScript);
                }
                else
                {
                    log.Debug("No BeforeAction script defined for package " + task.Package);
                }
            }

            log.Info("Executing Uninstall script for removed packages ...");

            foreach (var task in committedTasks.OrderByDescending(item => item.Order))
            {
                // Uses the installed-ID snapshot. A package that is still installed gets no
                // uninstall script, even if its version changed.
                if (!installedPackages.Contains(task.Package))
                {
                    if (task.UninstallActionSqlScript != null)
                    {
                        log.Info("Uninstall script for package " + task.Package);
                        log.Debug("Script text\n" + task.UninstallActionSqlScript);
                        updateDatabaseContext.DbExecutor.ExecuteSQL(task.UninstallActionSqlScript);
                    }
                    else
                    {
                        log.Debug("No uninstall script defined for package " + task.Package);
                    }
                }
            }

            log.Info("Removing information about committed tasks ...");

            // Must run after both loops over committedTasks and before the AddTask calls below.
            // Otherwise the new records would be deleted together with the old ones.
            updateDatabaseContext.TaskManager.RemoveAllCommittedTasks();

            log.Info("Starting install/upgrade script for current packages ...");

            var dependencyGroups = updateDatabaseContext.InstalledPackageProvider.GetDependencyGroups();

            var installedTasks = new List<IPreparedTask>();

            // The counter i goes up for every visited package, even one with no prepared task, so
            // stored orders can have gaps, for example 1 and 3 when the second package is skipped.
            int i = 0;
            foreach (IPackageDependencyGroup group in dependencyGroups)
            {
                // Within a group, packages are visited by descending first tuple item. Groups keep
                // the order the provider returns them in.
                foreach (var package in group.Packages.OrderByDescending(item => item.Item1))
                {
                    ++i;
                    var task = preparedTasks.FirstOrDefault(item => item.Package == package.Item2.PackageId);
                    if (task == null)
                    {
                        log.Info("No prepared tasks for package ID " + package.Item2.PackageId);
                        continue;
                    }

                    if (task.InstallActionSqlScript != null)
                    {
                        log.Info("Install/upgrade script for package " + task.Package);
                        log.Debug("Script text\n" + task.InstallActionSqlScript);
                        updateDatabaseContext.DbExecutor.ExecuteSQL(task.InstallActionSqlScript);
                    }
                    else
                    {
                        log.Debug("No install/upgrade script defined for package " + task.Package);
                    }

                    // A task is recorded even if it has no install script, so that its
                    // BeforeAction and Uninstall scripts are available on the next run.
                    installedTasks.Add(task);
                    // Recorded right after its install script runs. If ExecuteSQL throws, this and
                    // all later packages stay unrecorded, while earlier ones remain committed.
                    updateDatabaseContext.TaskManager.AddTask(task, i);
                }
            }

            log.Info("Executing AfterAction script for current packages ...");

            // AfterAction scripts run only after every install script has finished, in forward
            // install order rather than reversed.
            foreach (IPreparedTask task in installedTasks)
            {
                if (task.AfterActionSqlScript != null)
                {
                    log.Info("AfterAction script for package " + task.Package);
                    log.Debug("Script text\n" + task.AfterActionSqlScript);
                    updateDatabaseContext.DbExecutor.ExecuteSQL(task.AfterActionSqlScript);
                }
                else
                {
                    log.Debug("No AfterAction script defined for package " + task.Package);
                }
            }
        }
    }
}
