/*
 * Bundles the product lists and feature names that together form the input to an update path
 * calculation, as settable arrays.
 */
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    internal class PathCalculationArguments
    {
        public ProductModel[] RequiredUpdates { get; set; }

        public ProductModel[] OriginalSetup { get; set; }

        public ProductModel[] UpdatesSelectedByUser { get; set; }

        public string[] NamesOfFeaturesToInstall { get; set; }
    }
}
