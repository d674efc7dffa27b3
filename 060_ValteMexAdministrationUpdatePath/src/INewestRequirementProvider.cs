using System;
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    /// <summary>
    /// Picks a replacement requirement; every candidate must come from the given catalog and must
    /// not exceed versionLimit.
    /// </summary>
    public interface INewestRequirementProvider
    {
        /// <summary>
        /// Returns the newest requirement for the given package, taking into account the packages available in the catalog and the version limit.
        /// </summary>
        /// <param name="package">Package to fix</param>
        /// <param name="originalRequirement">Original requirement package</param>
        /// <param name="catalog">Catalog of all packages which have to be used even for candidate selection</param>
        /// <param name="versionLimit">maximum version of the requirement.</param>
        /// <returns>New requirement</returns>
        ProductModel GetNewestRequirementForPackage(ProductModel package, ProductModel originalRequirement, IEnumerable<ProductModel> catalog, Version versionLimit);
    }
}
