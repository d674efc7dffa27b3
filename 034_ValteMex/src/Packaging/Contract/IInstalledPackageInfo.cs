namespace ValteMex.Packaging.Contract
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a package installed by the previous version of this product
    /// </summary>
    public interface IInstalledPackageInfo : IPackageInfo
    {
        /// <summary>
        /// Full names of datapacks deployed by this package.
        /// </summary>
        IEnumerable<string> DeployedDataPackPaths { get; }
    }
}
