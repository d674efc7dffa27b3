/*
 * Builds a SQL command that inserts or updates the product catalog row for one version, storing
 * the catalog as Newtonsoft JSON text together with its product stage.
 */
using Newtonsoft.Json;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public class SetProductCatalogQuery : SqlDbCommand
    {
        public long Version { get; set; }

        public string ProductCatalog { get; set; }

        public string ProductStage { get; set; }

        public SetProductCatalogQuery(long version, ProductCatalogModel productCatalog, string productStage)
        {
            this.Version = version;
            // Serialized once at construction, so later changes to the model don't reach the
            // stored text.
            this.ProductCatalog = SerializeCatalogToString(productCatalog);
            this.ProductStage = productStage;
        }

        public override string GetSqlQuery()
        {
            // The existence check on Version picks INSERT or UPDATE, so a repeated version
            // overwrites its catalog and stage rather than adding a row.
            return "IF NOT EXISTS (SELECT * FROM [dbo].[ProductCatalogs] WHERE [Version] = @Version) INSERT INTO [dbo].[ProductCatalogs] ([Version], [ProductCatalog], [ProductStage]) VALUES (@Version, @ProductCatalog, @ProductStage) ELSE UPDATE [dbo].[ProductCatalogs] SET [ProductCatalog] = @ProductCatalog, [ProductStage] = @ProductStage WHERE [Version] = @Version";
        }

        private static string SerializeCatalogToString(ProductCatalogModel productCatalog)
        {
            var catalogString = JsonConvert.SerializeObject(productCatalog);
            return catalogString;
        }
    }
}
