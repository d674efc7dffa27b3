/*
 * Declares how a bundle product model gets its latest and current version strings for display.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common
{
    public interface IBundleDisplayVersionFormatter
    {
        string GetLatestDisplayVersion(ProductModel bundle);
        string GetCurrentDisplayVersion(ProductModel bundle);
    }
}
