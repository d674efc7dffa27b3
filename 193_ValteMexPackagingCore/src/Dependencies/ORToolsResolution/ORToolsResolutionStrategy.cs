namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ValteMex.Logging;
    using ValteMex.Packaging.Contract;

    /// <summary>
    /// Implements dependency resolution algorithm by using a solver from Google.OrTools library
    /// </summary>
    public class ORToolsResolutionStrategy : IDependencyResolutionStrategy
    {
        /// <summary>
        /// Performs dependency resolution for provided dependency graph.
        /// </summary>
        /// <param name="packageInfoProvider">
        /// Package Information Provider helps to evaluate constraints.
        /// </param>
        /// <param name="availablePackages">
        /// Collection of packages that are potentially installable.
        /// </param>
        /// <param name="installedPackages">
        /// Collection of packages that are currently installed.
        /// </param>
        /// <param name="roots">
        /// Collection of packages constraints that are required to install in an solution.
        /// </param>
        /// <param name="conflicts">
        /// Collection of packages constraints that are in conflict whether install
        /// </param>
        /// <returns>
        /// Returns solution to package set change, or null, when dependency resolution fails.
        /// </returns>
        public IPackageSetChanges ResolveDependencies(
            IPackageInfoProvider packageInfoProvider, 
            IEnumerable<IPackageInfo> availablePackages, 
            IEnumerable<IPackageInfo> installedPackages,
            IEnumerable<IPackageSpec> roots, 
            IEnumerable<IPackageSpec> conflicts)
        {
            if (packageInfoProvider == null)
            {
                throw new ArgumentNullException("packageInfoProvider");
            }

            if (availablePackages == null)
            {
                throw new ArgumentNullException("availablePackages");
            }

            if (installedPackages == null)
            {
                throw new ArgumentNullException("installedPackages");
            }

            if (roots == null)
            {
                throw new ArgumentNullException("roots");
            }

            if (conflicts == null)
            {
                throw new ArgumentNullException("conflicts");
            }

            // Initial values based on installed package set.
            PackageMatrix initialMatrix = PackageMatrix.Create(availablePackages, installedPackages);

            // Ignore the supplied packageInfoProvider since it has the wrong packages (uninstallable).
            ProblemSolver solver = new ProblemSolver(initialMatrix, roots, conflicts);
            IEnumerable<IPackageInfo> solution = null;
            try
            {
                solution = solver.Solve();
            }
            catch (OptimalSolutionNotFoundException)
            {
                // Dependencies could not be resolved by this strategy.
                // Exit with failure.
                return null;
            }

            // Convert package system to set changes.
            PackageMatrix solutionMatrix = PackageMatrix.Create(availablePackages, solution);
            // Changes are computed relative to the initial matrix, so packages present in both
            // come out as unchanged and version differences as upgrades or downgrades.
            IPackageSetChanges packageSetChanges = solutionMatrix.GetChanges(initialMatrix);
            return packageSetChanges;
        }
    }
}
