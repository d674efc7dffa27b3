using System;
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    ///     Query Packages and components from catalog
    /// </summary>
    public interface IProductCatalogQueryProvider
    {
        /// <summary>
        /// Find by id alone can return several versions.
        /// </summary>
        IEnumerable<ProductModel> Find(Func<ProductModel, bool> predicate);

        IEnumerable<ProductModel> Find(string id);

        /// <summary>
        /// Returns a single model for an exact id and version.
        /// </summary>
        ProductModel Find(string id, Version version);

        ProductModel Find(PackageReference reference);

        /// <summary>
        /// Returns the product with same ID and highest version
        /// </summary>
        ProductModel FindHighestVersion(string id);

        /// <summary>
        /// Finds the hotfixes for a given package reference.
        /// </summary>
        IEnumerable<ProductModel> FindHotfixes(PackageReference reference);

        /// <summary>
        /// Gives every package in the catalog.
        /// </summary>
        IReadOnlyCollection<ProductModel> AllPackages { get; }
    }
}
