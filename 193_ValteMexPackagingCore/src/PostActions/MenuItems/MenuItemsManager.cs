/*
 * Brings the menu items in line with the installed packages in one pass. It returns at once if
 * either disable variable is present. Otherwise it deletes the items of committed tasks whose
 * package is no longer installed and wipes every committed record. Then it walks the dependency
 * groups, creates items for each package that has a prepared task, and records that task again as
 * committed with a running order.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.MenuItems;
using ValteMex.Packaging.Contract.State;

namespace ValteMex.Packaging.Core.PostActions.MenuItems
{
    public class MenuItemsManager
    {
        private static Log log = new Log();

        public void UpdateMenuItems(UpdateMenuItemsContext updateMenuItemsContext)
        {
            log.Info("Starting menu items update for packages ...");

            // Only whether the variable is present counts; any value, even an empty one, turns the
            // update off.
            bool skipUpdate = updateMenuItemsContext.VariableProvider
                .GetVariableValue(
                    PackagingVariables.Packaging.Internal.DisableUpdateAll).HasValue;

            bool skipDatabaseUpdate = updateMenuItemsContext.VariableProvider
                .GetVariableValue(
                    PackagingVariables.Packaging.Internal.DisableUpdateDatabase).HasValue;

            if (skipUpdate || skipDatabaseUpdate)
            {
                log.WarnFormat(
                    "Packaging system for menu items disabled because of variable {0} or {1}.",
                    PackagingVariables.Packaging.Internal.DisableUpdateAll,
                    PackagingVariables.Packaging.Internal.DisableUpdateDatabase);

                return;
            }

            var currentPackages = updateMenuItemsContext.InstalledPackageProvider.GetAllInstalled()
                .Select(item => item.PackageId).ToArray();
            var committedTasks = updateMenuItemsContext.CommittedTaskManager.GetAllCommittedTasks().ToArray();
            var preparedTasks = updateMenuItemsContext.PreparedTaskManager.GetAllPreparedTasks();
            log.Info("Executing remove menu items for removed packages ...");

            // Highest Order first, which undoes packages in the reverse of the order in which the
            // loop below recorded them.
            foreach (
                var committedTask in committedTasks
                    .OrderByDescending(item => item.Order))
            {
                // Items of packages that are still installed are left in place here; their
                // committed record is still wiped below and written again only if a prepared task
                // exists.
                if (!currentPackages.Contains(committedTask.Package))
                {
                    log.Info("Remove menu items for package " + committedTask.Package);
                    updateMenuItemsContext.MenuItemsExecutor.DeleteMenuItems(committedTask.MenuItems.Select(x => x.Id));
                }
            }

            log.Info("Removing information about committed tasks ...");
            updateMenuItemsContext.CommittedTaskManager.RemoveAllCommittedTasks();

            log.Info("Starting install/upgrade script for current packages ...");

            var packageGroups = updateMenuItemsContext.InstalledPackageProvider.GetDependencyGroups();

            var createdTasks = new List<IPreparedTask>();
            // Goes up for every package, including those with no prepared task, so orders can
            // skip: if A has no task and B has one, B gets 2.
            int taskOrder = 0;

            foreach (IPackageDependencyGroup group in packageGroups)
            {
                // Within a group, packages are taken in descending order of Item1.
                foreach (var package in group.Packages.OrderByDescending(item => item.Item1))
                {
                    taskOrder++;

                    // Only the first prepared task for a package is used; any others for the same
                    // package are ignored.
                    var task = preparedTasks.FirstOrDefault(item => item.Package == package.Item2.PackageId);
                    if (task != null)
                    {
                        log.Info("Add menu items for package " + task.Package);
                        updateMenuItemsContext.MenuItemsExecutor.CreateMenuItems(task.MenuItems);
                        createdTasks.Add(task);
                        updateMenuItemsContext.CommittedTaskManager.AddTask(task, taskOrder);
                    }
                }
            }
        }
    }
}
