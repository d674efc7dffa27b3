using System;
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    /// <summary>
    /// Supplies the input checks with incompatible pairs and duplicate installs, both worked out
    /// from the full product list, including platform dependencies, so callers should pass that
    /// full list.
    /// </summary>
    public interface IIncompatibleProductModelProvider
    {
        /// <summary>
        /// Retrieves products that are incompatible with the current environment (currently installed version of Orion Platform).
        /// The first parameter is a currently installed product
        /// The second parameter is a product incompatible with currently installed version
        /// </summary>
        /// <param name="products">List of all products in the environment including all Orion Platform dependencies.</param>
        /// <returns>Collection of incompatible products</returns>
        IEnumerable<Tuple<ProductModel, ProductModel>> GetIncompatibleProducts(IEnumerable<ProductModel> products);

        /// <summary>
        /// Retrieves a collection of products, for which there is more than one instance installed, e.g. Orion Reporting.
        /// Please note that multiple instances of product generally are not supported, but there are some exceptions.
        /// </summary>
        /// <param name="products">List of all products in the environment including all Orion Platform dependencies.</param>
        /// <returns>a collection of products which are already installed multiple times in the environment.</returns>
        IEnumerable<ProductModel> GetProductsWithMultipleInstances(IEnumerable<ProductModel> products);
    }
}
