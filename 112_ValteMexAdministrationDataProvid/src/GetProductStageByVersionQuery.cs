/*
 * Looks up the ProductStage text for one catalog version and parses it into a ProductModel.
 * GetSqlQuery selects only that column, filtered by @Version, and Read turns the first returned
 * row into the result.
 */
using System;
using System.Data;
using ValteMex.Administration.DataProviders.Extensions;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Returns only ProductStage column value as ProductModel object
    /// </summary>
    internal class GetProductStageByVersionQuery : SqlDbQuery<ProductModel>
    {
        public long Version { get; private set; }

        public GetProductStageByVersionQuery(long version)
        {
            this.Version = version;
        }

        public override string GetSqlQuery()
        {
            return "SELECT r.[ProductStage] FROM [dbo].[ProductCatalogs] r WHERE r.[Version] = @Version";
        }

        /// <summary>
        /// If no row matches the version, this throws InvalidOperationException rather than
        /// returning a default model.
        /// </summary>
        public override ProductModel Read(IDataReader dataReader)
        {
            if (!dataReader.Read())
            {
                throw new InvalidOperationException(
                    $"Cannot get Product Catalog row for version {this.Version}");
            }

            string productStageString = dataReader.GetString("ProductStage");
            // Parsing the stage text is left to ProductModel.ParseStageAndNumber, so malformed
            // text fails or succeeds there.
            return ProductModel.ParseStageAndNumber(productStageString);
        }
    }
}
