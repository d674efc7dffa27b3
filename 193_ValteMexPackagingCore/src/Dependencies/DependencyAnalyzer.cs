/*
 * Chooses a package set change that satisfies the root requirements and conflicts. It runs each
 * configured resolution strategy in turn and returns the first result that the heuristic validator
 * approves. First, it checks the available packages against every root's version interval and
 * records any roots with no match, but resolution goes ahead either way. A strategy that returns
 * null, throws, or produces a rejected change set is logged, and the next strategy is tried; if
 * none succeeds, the result is null.
 */
namespace ValteMex.Packaging.Core.Dependencies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using ValteMex.Logging;
    using ValteMex.Packaging.Contract;
    using ValteMex.Packaging.Core.Utility;

    public class DependencyAnalyzer
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Strategies are tried in array order, and there is only one entry here, so if the
        /// OR-Tools strategy fails there is no fallback and ResolveDependencies returns null.
        /// </summary>
        private IDependencyResolutionStrategy[] resolutionStrategies = new IDependencyResolutionStrategy[]
        {
            new ORToolsResolution.ORToolsResolutionStrategy()
        };
        IPackageSetValidator solutionValidator = new HeuristicPackageSetValidator();

        public IPackageSetChanges ResolveDependencies(
            IPackageInfoProvider packageInfoProvider, 
            IEnumerable<IPackageInfo> availablePackages, 
            IEnumerable<IPackageInfo> installedPackages,
            IEnumerable<IPackageSpec> roots, 
            IEnumerable<IPackageSpec> conflicts)
        {
            // This only logs and records roots that have no matching package; its outcome does not
            // stop the strategies from running.
            CheckAvailablePackagesAgainstRootConstraints(availablePackages, roots);

            foreach (var resolutionStrategy in this.resolutionStrategies)
            {
                log.InfoFormat("Looking for a valid package combination using method: {0}", resolutionStrategy.GetType().Name);

                // The try covers one strategy's attempt, so an exception from solving or
                // validating moves on to the next strategy instead of reaching the caller.
                try
                {
                    // Get solution to the dependencies problem
                    IPackageSetChanges solution = resolutionStrategy.ResolveDependencies(packageInfoProvider, availablePackages, installedPackages, roots, conflicts);

                    // Dependency resolver could not found solution, try next one
                    if (solution == null)
                    {
                        log.WarnFormat("Failed to found a suitable package combination using method: {0}", resolutionStrategy.GetType().Name);

                        continue;
                    }

                    log.InfoFormat("Found a package combination using method: {0}", resolutionStrategy.GetType().Name);
                    log.Info(DataPresenter.FormatPackageSetChanges(solution));

                    log.Info("Validating solution...");
                    // The validator gets the same inputs as the strategy and rebuilds the
                    // resulting package set itself, so a strategy's answer is never returned
                    // unchecked.
                    if (this.solutionValidator.IsValidChangeSet(solution, availablePackages, installedPackages, roots, conflicts))
                    {
                        log.Info("Solution is VALID");
                        return solution;
                    }

                    log.Warn("Solution is NOT VALID");
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

            log.WarnFormat("Failed to found a suitable package combination using all available methods.");

            return null;
        }

        /// <summary>
        /// Only CheckAvailablePackagesAgainstRootConstraints sets this, so each ResolveDependencies
        /// call overwrites it with one line per unmatched root, or with an empty string when none
        /// was found.
        /// </summary>
        internal string LastResolveDependenciesErrorMessage { get; private set; }

        /// <summary>
        /// This is just a support function logging a message if available packages does not meet any restrictions from configured ROOT packages.
        /// If there are no such packages then there is no use to try to resolve the problem.
        /// </summary>
        /// <param name="availablePackages"></param>
        /// <param name="roots"></param>
        void CheckAvailablePackagesAgainstRootConstraints(IEnumerable<IPackageInfo> availablePackages, IEnumerable<IPackageSpec> roots)
        {
            log.Info("Checking whether all constraints has at least one package that fulfills it...");            

            StringBuilder sb = new StringBuilder();

            try
            {
                // Create dictionary package_id -> list of versions
                var availablePackagesVersions = new Dictionary<string, List<Version>>();
                // Versions are grouped by package id string, and duplicates of the same id and
                // version are kept, so each copy is counted separately below.
                foreach (var p in availablePackages)
                {
                    List<Version> availableVersions;
                    if (!availablePackagesVersions.TryGetValue(p.PackageId.Value, out availableVersions))
                    {
                        availablePackagesVersions[p.PackageId.Value] = availableVersions = new List<Version>();
                    }

                    availableVersions.Add(p.Version);
                }

                // Example: take a root for id A whose interval contains 2.0 but not 1.0, with A
                // 1.0 and A 2.0 available; the check logs 1.0 as FAIL and 2.0 as OK, and ends with
                // totalMatches at 1.
                foreach (var root in roots)
                {
                    log.DebugFormat("{0} {1}", root.PackageId.Value, root.VersionInterval);

                    int totalMatches = 0;

                    // For all packages with root version check whether they matches the current one constraint
                    List<Version> availableVersions;
                    // When a root's id has no available packages, totalMatches stays at 0, so the
                    // root is warned about here and also reported as an error below.
                    if (availablePackagesVersions.TryGetValue(root.PackageId.Value, out availableVersions))
                    {
                        foreach (var p in availableVersions)
                        {
                            bool isMatch = root.VersionInterval.Contains(p);

                            log.DebugFormat("   {0} [{1}]", p, isMatch ? "OK" : "FAIL");

                            if (isMatch) totalMatches++;
                        }
                    }
                    else
                    {
                        log.WarnFormat("    No packages of type {0} found!!!", root.PackageId.Value);
                    }

                    if (totalMatches > 0)
                    {
                        log.DebugFormat("   Found {0} matching packages", totalMatches);
                    }
                    else
                    {
                        // Only this branch writes to the StringBuilder, so the recorded text lists
                        // roots with zero matches and nothing else.
                        var errorMessage = string.Format("   No packages are matching constraint {0} {1}", root.PackageId.Value, root.VersionInterval);
                        sb.AppendLine(errorMessage);
                        log.Error(errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the check early but is only logged; lines appended before it
                // are still saved below.
                log.Error("Failed to check available packages against root constraints", ex);
            }

            // This is assigned outside the try, so the property is refreshed on every call, even
            // after a failure.
            this.LastResolveDependenciesErrorMessage = sb.ToString();
        }
    }
}
