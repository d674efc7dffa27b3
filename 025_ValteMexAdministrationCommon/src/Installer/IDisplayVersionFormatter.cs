/*
 * Contract that turns a product model into its display version text.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IDisplayVersionFormatter
    {
        string GetDisplayVersion(ProductModel package);
    }
}
