/*
 * Keeps only the "root" modules of a collection, meaning those whose id is not a subset of any
 * other module's id in the same collection, as decided by the injected package relation checker.
 * The ids are extracted once, each id is tested against every id in the list, and the surviving
 * ids are mapped back to their module objects in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.Bundles
{
    public class BundleModulesFilter : IBundleModulesFilter
    {
        private readonly IPackagesRelationChecker packageRelationChecker;

        public BundleModulesFilter(IPackagesRelationChecker packageRelationChecker)
        {
            Require.NotNull(packageRelationChecker);

            this.packageRelationChecker = packageRelationChecker;
        }

        public IEnumerable<T> FilterSubsetModules<T>(IReadOnlyCollection<T> modules, Func<T, string> getId)
        {
            var rootModuleIds = GetRootModules(modules.Select(getId).ToArray());
            // Each root id is mapped to the first module whose id matches case-insensitively, so
            // two modules sharing an id both yield that first module.
            return rootModuleIds.Select(id => modules.First(module => getId(module).Equals(id, StringComparison.InvariantCultureIgnoreCase)));
        }


        private IEnumerable<string> GetRootModules(IReadOnlyCollection<string> modules)
        {
            return modules.Where(module => IsRootModule(module, modules));
        }

        private bool IsRootModule(string moduleToCheck, IEnumerable<string> modules)
        {
            // A count of one means only the module itself remains. For example, with A a bundle
            // containing B, B gives {A, B} and is dropped, while A gives {A} and is kept.
            return GetSupersetAndSelf(moduleToCheck, modules).Count() == 1;
        }

        private IEnumerable<string> GetSupersetAndSelf(string moduleToCheck, IEnumerable<string> modules)
        {
            return modules
                    .Where(module => packageRelationChecker.IsSubsetOf(moduleToCheck, module))
                    .Concat(new[] { moduleToCheck })
                    .Distinct();
        }
    }
}
