namespace ValteMex.Packaging.Contract
{
    using System.Collections.Generic;

    using ValteMex.Packaging.Contract.State;

    /// <summary>
    /// A procider of <see cref="IInstalledPackageInfo"/> and information about all installed packages.
    /// </summary>
    public interface IInstalledPackageProvider : IPackageInfoProvider
    {
        /// <summary>
        /// Return all packages known by provider.
        /// </summary>
        IEnumerable<IInstalledPackageInfo> GetAllInstalled();

        /// <summary>
        /// Groups of installed packages that depend on each other, in their operation order.
        /// </summary>
        IEnumerable<IPackageDependencyGroup> GetDependencyGroups();
    }
}
