using System;

namespace ValteMex.Packaging.Contract
{
    /// <summary>
    /// A full package identifier consistent of <see cref="PackageId"/>
    /// with <see cref="Version"/>.
    /// </summary>
    public interface IPackageIdentifier
    {
        /// <summary>
        /// Gets the <see cref="ValteMex.Packaging.Contract.PackageID"/> for this identifier.
        /// </summary>
        PackageID PackageId { get; }

        /// <summary>
        /// Gets the version of this package.
        /// </summary>
        Version Version { get; }
    }

}
