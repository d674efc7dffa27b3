/*
 * Declares two void adjustments on a passed ProductCatalogModel: one aligns RTM packages to GA,
 * the other aligns stages to options.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IStageAdjuster
    {
        void AlignRtmPackagesToGA(ProductCatalogModel model);

        void AlignStageToOptions(ProductCatalogModel model);
    }
}
