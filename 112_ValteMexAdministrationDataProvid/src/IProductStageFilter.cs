/*
 * Declares two overloads of one bool check, one on a bare ProductStage and one on a whole
 * ProductModel.
 */
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductStageFilter
    {
        bool Allow(ProductStage stage);
        bool Allow(ProductModel package);
    }
}
