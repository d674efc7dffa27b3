using ValteMex.Administration.Common.Installer;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Queries over the filtered product catalog.
    /// </summary>
    public interface IFilteredCatalogPackagesProvider : IProductCatalogQueryProvider
    {
    }

    /// <summary>
    /// Queries over the whole product catalog, filtered products included.
    /// </summary>
    public interface IUnfilteredCatalogPackagesProvider : IProductCatalogQueryProvider
    {
    }

    /// <summary>
    /// The product catalog of a scalability engine, taken from its main poller.
    /// </summary>
    public interface IScalabilityEngineProductCatalogProvider : IProductCatalogProviderWithMetadata
    {
    }
}
