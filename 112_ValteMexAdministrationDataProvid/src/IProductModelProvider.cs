using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;
using System;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Obsolete; returns null rather than throwing when no model matches.
    /// </summary>
    [Obsolete("Please use IFilteredCatalogPackagesProvider instead")]
    public interface IProductModelProvider
    {
        /// <returns>product model or null, when no matching model was found</returns>
        ProductModel GetProductModel(string id, Version version);

        /// <returns>product model or null, when no matching model was found</returns>
        ProductModel GetProductModel(PackageReference packageReference);
    }
}
