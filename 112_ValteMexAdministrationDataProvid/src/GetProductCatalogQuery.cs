/*
 * Loads one catalog row for a given version and turns its ProductCatalog JSON column into a
 * ProductCatalogModel. GetSqlQuery supplies a statement filtered by a @Version parameter, and Read
 * then consumes the reader for that statement's results.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using ValteMex.Administration.DataProviders.Extensions;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    internal class GetProductCatalogQuery : SqlDbQuery<ProductCatalogModel>
    {
        public long Version { get; private set; }

        public GetProductCatalogQuery(long version)
        {
            this.Version = version;
        }

        public override string GetSqlQuery()
        {
            return
                @"
            SELECT
                r.[Version]
                ,r.[ProductCatalog]
                ,r.[ProductStage]
            FROM [dbo].[ProductCatalogs] r WHERE r.[Version] = @Version";
        }

        /// <summary>
        /// Only the first row is read. A missing row throws InvalidOperationException naming the
        /// requested version instead of returning null.
        /// </summary>
        public override ProductCatalogModel Read(IDataReader dataReader)
        {
            if (!dataReader.Read())
            {
                throw new InvalidOperationException(
                    $"Cannot get Product Catalog row for version {this.Version}");
            }

            // Only the ProductCatalog column feeds the result, even though the query also selects
            // Version and ProductStage.
            string productCatalogJsonString = dataReader.GetString("ProductCatalog");

            var deserializedCatalog = DeserializeCatalogFromJsonString(productCatalogJsonString);
            return deserializedCatalog;
        }

        private static ProductCatalogModel DeserializeCatalogFromJsonString(string productCatalogJsonString)
        {
            return JsonConvert.DeserializeObject<ProductCatalogModel>(productCatalogJsonString);
        }
    }
}
