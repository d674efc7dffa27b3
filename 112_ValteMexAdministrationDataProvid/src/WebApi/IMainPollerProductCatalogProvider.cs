/*
 * Extends the metadata-aware catalog provider with a bool check of the internet connection.
 */
using ValteMex.Administration.Common.Installer;

namespace ValteMex.Administration.DataProviders.WebApi
{
    public interface IMainPollerProductCatalogProvider : IProductCatalogProviderWithMetadata
    {
        bool CheckInternetConnection();
    }
}
