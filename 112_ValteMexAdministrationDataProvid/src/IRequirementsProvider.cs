using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;


namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Resolves requirements for packages. The overloads differ in which features count: the
    /// default set, all features, or only the selected ones. The single-package and set forms
    /// return the same kind of sequence, so a caller can merge results from either.
    /// </summary>
    public interface IRequirementsProvider
    {
        /// <summary>
        /// Gets all requirements for the specific <c>ProductModel</c>.
        /// </summary>
        IEnumerable<ProductModel> GetAllRequirements(ProductModel productModel);

        /// <summary>
        /// Gets all requirements for the specific set of packages.
        /// </summary>
        IEnumerable<ProductModel> GetAllRequirements(IEnumerable<ProductModel> packages);

        /// <summary>
        /// Gets all requirements for the specific <c>ProductModel</c>.
        /// </summary>
        IEnumerable<ProductModel> GetAllRequirementsWithAllFeatures(ProductModel productModel);

        /// <summary>
        /// Gets all requirements for the specific set of packages.
        /// </summary>
        IEnumerable<ProductModel> GetAllRequirementsWithAllFeatures(IEnumerable<ProductModel> packages);

        /// <summary>
        /// Gets all requirements for the specific <c>ProductModel</c> with specific subset of features
        /// </summary>
        IEnumerable<ProductModel> GetAllRequirementsWithSelectedFeatures(ProductModel productModel,
            IEnumerable<string> selectedFeatures);

    }
}
