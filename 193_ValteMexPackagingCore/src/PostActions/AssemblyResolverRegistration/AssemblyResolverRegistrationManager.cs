/*
 * Reconciles assembly resolver registrations with the current set of installed packages.
 * UpdateAssemblyResolverRegistration returns early if either disable variable has a value.
 * Otherwise it takes snapshots of the installed package IDs, the committed tasks and the prepared
 * tasks, then calls UnregisterAssembliesFromRemovedPackages, clears all committed tasks, and then
 * calls RegisterAssemblies. That order matters: removal must read the old committed records before
 * they are wiped, and the records written during registration must not be wiped afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration;
using ValteMex.Packaging.Contract.State;

namespace ValteMex.Packaging.Core.PostActions.AssemblyResolverRegistration
{
    public class AssemblyResolverRegistrationManager
    {
        private static readonly Log Log = new Log();

        public void UpdateAssemblyResolverRegistration(UpdateAssemblyResolverRegistrationContext updateAssemblyResolverRegistrationContext)
        {
            Log.Info("Starting assembly registration update for packages ...");

            // Only HasValue is tested, so any value for either variable disables the update,
            // whatever its content.
            var disableUpdatePackagingAll = updateAssemblyResolverRegistrationContext.VariableProvider
                .GetVariableValue(global::ValteMex.Packaging.Contract.PackagingVariables.Packaging.Internal.DisableUpdateAll).HasValue;
            var disableUpdatePackagingForAssemblyRegistration = updateAssemblyResolverRegistrationContext.VariableProvider
                .GetVariableValue(global::ValteMex.Packaging.Contract.PackagingVariables.Packaging.Internal.DisableUpdateSystem).HasValue;

            if (disableUpdatePackagingAll || disableUpdatePackagingForAssemblyRegistration)
            {
                Log.WarnFormat("Packaging system for assembly registration disabled because of variable {0} or {1}.", PackagingVariables.Packaging.Internal.DisableUpdateAll, PackagingVariables.Packaging.Internal.DisableUpdateSystem);
                return;
            }

            // The installed IDs and the committed task list are both read before
            // RemoveAllCommittedTasks runs, so unregistration still sees the previous run's
            // records.
            var installedPackages = updateAssemblyResolverRegistrationContext.InstalledPackageProvider.GetAllInstalled().Select(item => item.PackageId).ToArray();

            var committedTasks = updateAssemblyResolverRegistrationContext.CommittedTaskManager.GetAllCommittedTasks().ToList();

            var preparedTasks = updateAssemblyResolverRegistrationContext.PreparedTaskManager.GetAllPreparedTasks().ToList();


            UnregisterAssembliesFromRemovedPackages(updateAssemblyResolverRegistrationContext, committedTasks, installedPackages);

            Log.Info("Removing information about committed tasks...");

            updateAssemblyResolverRegistrationContext.CommittedTaskManager.RemoveAllCommittedTasks();

            RegisterAssemblies(updateAssemblyResolverRegistrationContext, preparedTasks);
        }

        /// <summary>
        /// Walks the dependency groups in the order the provider returns them, and within each
        /// group orders packages by descending first tuple item. Each package that has a prepared
        /// task has its paths registered and is recorded as committed, with its traversal position
        /// as the order.
        /// </summary>
        private static void RegisterAssemblies(UpdateAssemblyResolverRegistrationContext updateAssemblyResolverRegistrationContext, List<IPreparedTask> preparedTasks)
        {
            Log.Info("Starting install/upgrade script for current packages...");

            var dependencyGroups = updateAssemblyResolverRegistrationContext.InstalledPackageProvider.GetDependencyGroups();

            // The counter i goes up for every visited package, including those skipped for having
            // no prepared task, so stored orders can have gaps. For example, with groups [A, B]
            // and [C] where B has no task, A gets 1 and C gets 3.
            int i = 0;
            foreach (IPackageDependencyGroup group in dependencyGroups)
            {
                foreach (var package in group.Packages.OrderByDescending(item => item.Item1))
                {
                    i++;
                    // If several prepared tasks share a package ID, only the first one found is
                    // used.
                    var task = preparedTasks.FirstOrDefault(item => item.Package == package.Item2.PackageId);
                    if (task == null)
                    {
                        continue;
                    }

                    Log.Info("Add assembly registration for package " + task.Package);
                    updateAssemblyResolverRegistrationContext.AssemblyResolverRegistrationExecutor.Register(task.Paths);
                    // A package is recorded only after Register returns. If Register throws, that
                    // package and any later ones stay unrecorded.
                    updateAssemblyResolverRegistrationContext.CommittedTaskManager.AddTask(task, i);
                }
            }
        }

        /// <summary>
        /// Removes registrations only for committed packages that no longer appear in the installed
        /// snapshot. It goes from the highest stored order down, which is the reverse of the order
        /// in which RegisterAssemblies recorded them.
        /// </summary>
        private static void UnregisterAssembliesFromRemovedPackages(UpdateAssemblyResolverRegistrationContext updateAssemblyResolverRegistrationContext, List<ICommittedTask> committedTasks, PackageID[] installedPackages)
        {
            Log.Info("Executing remove assembly registration for removed packages...");

            foreach (ICommittedTask task in committedTasks.OrderByDescending(item => item.Order))
            {
                if (!installedPackages.Contains(task.Package))
                {
                    // A record with null or empty Paths is only logged, and Remove is not called
                    // for it.
                    if (task.Paths != null && task.Paths.Any())
                    {
                        Log.InfoFormat("Remove assembly registration for package {0}", task.Package);
                        updateAssemblyResolverRegistrationContext.AssemblyResolverRegistrationExecutor.Remove(task.Paths);
                    }
                    else
                    {
                        Log.DebugFormat("No paths defined for package {0}", task.Package);
                    }
                }
            }
        }
    }
}
