using System.Collections.Generic;

namespace ValteMex.Packaging.Contract
{
    /// <summary>
    /// A constraint is a list of packages known as required and a list of
    /// packages known as conflicted.
    /// </summary>
    public interface IConstraints
    {
        /// <summary>
        /// List of all required (i.e. constrained) packages.
        /// </summary>
        IEnumerable<IPackageSpec> RequiredPackages { get; }

        /// <summary>
        /// List of all known conflicts.
        /// </summary>
        IEnumerable<IPackageSpec> ConflictedPackages { get; }
    };

}
