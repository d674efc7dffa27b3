/*
 * Decides whether a change set yields a consistent package system. It rebuilds the resulting
 * package list and tests each package's version against every requirement and conflict aimed at
 * its id. Requirements and conflicts go into two maps keyed by target package id, each holding one
 * spec per owner; the owner is a root label or the declaring package's id and version. The first
 * failed requirement or matched conflict returns false; otherwise the result is true.
 */
namespace ValteMex.Packaging.Core.Dependencies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ValteMex.Logging;
    using ValteMex.Packaging.Contract;

    class HeuristicPackageSetValidator : IPackageSetValidator
    {
        private static readonly Log log = new Log();

        public bool IsValidChangeSet(
            IPackageSetChanges changeset,
            IEnumerable<IPackageInfo> availablePackages,
            IEnumerable<IPackageInfo> installedPackages,
            IEnumerable<IPackageSpec> roots,
            IEnumerable<IPackageSpec> conflicts)
        {
            // The maps run from target package id to owner label to spec. Specs from different
            // owners on the same id coexist, while a repeat from the same owner replaces the
            // earlier one.
            Dictionary<string, Dictionary<string, IPackageSpec>> constraints = new Dictionary<string, Dictionary<string, IPackageSpec>>();
            Dictionary<string, Dictionary<string, IPackageSpec>> conflictConstraints = new Dictionary<string, Dictionary<string, IPackageSpec>>();
            foreach (var root in roots)
            {
                // All roots share the owner label "root-constraint", so when two roots name the
                // same id, only the later one is checked.
                AddConstraint("root-constraint", root, constraints);
            }

            foreach (var conflict in conflicts)
            {
                // All conflicts likewise share one label, so the last conflict listed for an id is
                // the one checked.
                AddConstraint("root-conflict", conflict, conflictConstraints);
            }

            // Get final package system
            Func<IPackageIdentifier, IPackageInfo> packageInfoProvider = pid => availablePackages.Concat(installedPackages).FirstOrDefault(p => p.PackageId.Value == pid.PackageId.Value && p.Version == pid.Version);
            // Packages are looked up in the available list, then the installed list, by id and exact
            // version; a pair with no match in either yields null here.
            var newPackageSystem = this.GetResultingPackageSet(changeset, packageInfoProvider);

            // Only constraints declared by packages in the resulting set are collected; packages
            // outside that set contribute nothing.
            foreach (var newPackage in newPackageSystem)
            {
                foreach (var constraintsSet in newPackage.Constraints)
                {
                    foreach (var constraintPackage in constraintsSet.RequiredPackages)
                    {
                        // The owner label is "id [version]", so if several constraint sets of one
                        // package name the same target, the spec from the last one wins.
                        AddConstraint(string.Format("{0} [{1}]", newPackage.PackageId.Value, newPackage.Version), constraintPackage, constraints);
                    }

                    foreach (var dependencyConflict in constraintsSet.ConflictedPackages)
                    {
                        AddConstraint(string.Format("{0} [{1}]", newPackage.PackageId.Value, newPackage.Version), dependencyConflict, conflictConstraints);
                    }
                }
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("Detected constraints:");
                foreach (var constraintId in constraints)
                {
                    log.Debug(constraintId.Key);
                    foreach (var versionConstraint in constraintId.Value)
                    {
                        log.DebugFormat("    {0} - {1}", versionConstraint.Key, versionConstraint.Value);
                    }
                }

                log.Debug("Detected conflicts:");
                foreach (var constraintId in conflictConstraints)
                {
                    log.Debug(constraintId.Key);
                    foreach (var versionConstraint in constraintId.Value)
                    {
                        log.DebugFormat("    {0} - {1}", versionConstraint.Key, versionConstraint.Value);
                    }
                }
            }

            log.DebugFormat("Checking constraints...");

            // Check whether all packages in the candidate solution satisfy all constraints

            foreach (var package in newPackageSystem)
            {
                log.DebugFormat("--> {0} [{1}]", package.PackageId.Value, package.Version);

                Dictionary<string, IPackageSpec> constraintsCheck;
                // A package with no entry in the requirements map passes this part without any
                // check.
                if (constraints.TryGetValue(package.PackageId.Value, out constraintsCheck))
                {
                    foreach (var workingConstraint in constraintsCheck)
                    {
                        // Every requirement must contain the version. For example, if a root
                        // requires A in an interval that excludes 2.0, a resulting A 2.0 fails
                        // here and the method returns false at once.
                        bool constraintResult = workingConstraint.Value.VersionInterval.Contains(package.Version);
                        log.DebugFormat("     | {0} => {1} => [{2}]", workingConstraint.Key, workingConstraint.Value.VersionInterval, constraintResult ? "PASS" : "FAIL");

                        if (!constraintResult)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    log.DebugFormat("No constraints found for package {0}", package);
                }

                log.DebugFormat("Checking conflicts for package {0}", package);
                // The conflict test is the inverse: the package fails if any conflict interval for
                // its id contains its version.
                if (conflictConstraints.TryGetValue(package.PackageId.Value, out constraintsCheck))
                {
                    foreach (var workingConstraint in constraintsCheck)
                    {
                        bool constraintResult = workingConstraint.Value.VersionInterval.Contains(package.Version);
                        log.DebugFormat("Owner {0} defines conflict range {1} which {2}", workingConstraint.Key, workingConstraint.Value.VersionInterval, !constraintResult ? "PASS" : "FAILS");

                        if (constraintResult)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    log.DebugFormat("No conflicts found for package {0}", package);
                }
            }

            // This is reached only when every package passed both checks; an empty resulting set
            // also returns true.
            return true;
        }

        /// <summary>
        /// Each identifier in the four change lists is mapped through the supplied lookup, using
        /// the first element of each upgrade and downgrade pair; an identifier with no match adds a
        /// null entry.
        /// </summary>
        List<IPackageInfo> GetResultingPackageSet(IPackageSetChanges changeset, Func<IPackageIdentifier, IPackageInfo> packageInfoProvider)
        {
            List<IPackageInfo> newPackageSystem = new List<IPackageInfo>();

            newPackageSystem.AddRange(changeset.WithoutChange.Select(p => packageInfoProvider(p)));
            newPackageSystem.AddRange(changeset.ToInstall.Select(p => packageInfoProvider(p)));
            newPackageSystem.AddRange(changeset.ToUpgrade.Select(t => packageInfoProvider(t.Item1)));
            newPackageSystem.AddRange(changeset.ToDowngrade.Select(t => packageInfoProvider(t.Item1)));

            return newPackageSystem;
        }

        private void AddConstraint(string constraintOwner, IPackageSpec spec, Dictionary<string, Dictionary<string, IPackageSpec>> constraints)
        {
            Dictionary<string, IPackageSpec> packageConstraintsDict;
            // The inner dictionary for an id is created on first use and reused afterwards.
            if (!constraints.ContainsKey(spec.PackageId.Value))
            {
                constraints[spec.PackageId.Value] = packageConstraintsDict = new Dictionary<string, IPackageSpec>();
            }
            else
            {
                packageConstraintsDict = constraints[spec.PackageId.Value];
            }

            // Indexer assignment replaces any earlier spec from the same owner instead of throwing
            // on a duplicate key.
            packageConstraintsDict[constraintOwner] = spec;
        }
    }
}
