using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    /// <summary>
    /// A true result means the next step is calculated on its own, and the remaining steps come in
    /// later runs.
    /// </summary>
    public interface IMultiStepUpdateChecker
    {
        /// <summary>
        /// Determines if the supplied Packages are in need of a multi step upgrade to the next version.
        /// </summary>
        /// <param name="packages">Packages that should be checked as to whether a multi step upgrade is required.</param>
        /// <returns>True if the next independent step in a multi step process is calculated.</returns>
        bool HasMultiStepUpdate(IEnumerable<ProductModel> packages);
    }
}
