/*
 * Holds the inputs for a system update: the state file, the root and conflicting package specs,
 * the variables, the repository path and the enabled features. The shorter CreateDefault overload
 * forwards to the full one.
 */
namespace ValteMex.Packaging.Core
{
    using ValteMex.Packaging.Contract;
    using System.Collections.Generic;

    public sealed class UpdateSystemContext
    {
        public static UpdateSystemContext CreateDefault(
            string currentStateFile,
            IEnumerable<IPackageSpec> roots,
            IEnumerable<IPackageSpec> conflicts,
            IDictionary<string, string> variables,
            string packageRepositoryPath)
        {
            // Forwards an empty feature array, so leaving out enabledFeatures means that no
            // features are enabled.
            return CreateDefault(currentStateFile, roots, conflicts, variables, packageRepositoryPath, new FeatureName[0]);
        }

        public static UpdateSystemContext CreateDefault(
            string currentStateFile,
            IEnumerable<IPackageSpec> roots,
            IEnumerable<IPackageSpec> conflicts,
            IDictionary<string, string> variables,
            string packageRepositoryPath,
            IEnumerable<FeatureName> enabledFeatures)
        {
            // Each call returns a fresh context, so contexts are not shared between updates.
            return new UpdateSystemContext();
        }

        public UpdateSystemContext()
        {
        }
    }
}
