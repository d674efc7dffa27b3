/*
 * Declares one void Filter call on a passed ProductCatalogModel.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface ITimeMachineFilter
    {
        void Filter(ProductCatalogModel productCatalog);
    }
}
