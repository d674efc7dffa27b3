/*
 * Fixed catalog file names; the first two match what PersistenceProvider builds for
 * ProductCatalogModel with no key and with the "default" key.
 */
namespace ValteMex.Administration.DataProviders
{
    public static class ProductCatalogConstants
    {
        public static readonly string DefaultFileName = "ValteMex.Administration.ProductCatalog.Model.ProductCatalogModel_observability.json";
        public static readonly string LegacyFileName = "ValteMex.Administration.ProductCatalog.Model.ProductCatalogModel_default.json";
        public static readonly string RemoteFileName = "catalog.json";
    }
}
