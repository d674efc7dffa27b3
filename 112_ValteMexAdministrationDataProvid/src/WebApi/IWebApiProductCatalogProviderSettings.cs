/*
 * Exposes three read-only settings: the catalog endpoint, a DownloadCatalogType mode, and an
 * auto-update flag.
 */
namespace ValteMex.Administration.DataProviders.WebApi
{
    public interface IWebApiProductCatalogProviderSettings
    {
        string ProductCatalogEndpoint { get; }
        DownloadCatalogType DownloadCatalogType { get; }
        bool AutoUpdate { get; }

    }
}
