/*
 * Declares a parameterless factory returning an IProductCatalogProviderWithDbAccess, so callers
 * pass no settings.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogProviderWithDbAccessFactory
    {
        IProductCatalogProviderWithDbAccess Create();
    }
}
