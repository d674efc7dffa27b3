/*
 * Contract that checks a proposed change set against available and installed packages, roots and
 * conflicts, returning true when the implementation accepts it.
 */
namespace ValteMex.Packaging.Core.Dependencies
{
    using System.Collections.Generic;
    using ValteMex.Packaging.Contract;

    public interface IPackageSetValidator
    {
        bool IsValidChangeSet(
            IPackageSetChanges changeset,
            IEnumerable<IPackageInfo> availablePackages,
            IEnumerable<IPackageInfo> installedPackages,
            IEnumerable<IPackageSpec> roots,
            IEnumerable<IPackageSpec> conflicts);
    }
}
