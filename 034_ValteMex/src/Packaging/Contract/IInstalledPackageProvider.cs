namespace ValteMex.Packaging.Contract
{
    using System.Collections.Generic;

    /// <summary>
    /// A procider of <see cref="IInstalledPackageInfo"/> and information about all installed packages.
    /// </summary>
    public interface IInstalledPackageProvider
    {
        /// <summary>
        /// Return all packages known by provider.
        /// </summary>
        IEnumerable<IInstalledPackageInfo> GetAllInstalled();
    }
}
