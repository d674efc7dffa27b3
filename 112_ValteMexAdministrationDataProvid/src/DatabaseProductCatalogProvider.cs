/*
 * Reads and writes product catalogs in the ProductCatalogs SQL table and keeps loaded catalogs in
 * an in-memory dictionary keyed by version. Reads first confirm the table exists through
 * INFORMATION_SCHEMA and throw InvalidOperationException if it does not. GetProductCatalogModel
 * serves repeated versions from the dictionary, IsLoaded reports whether any catalog is held, and
 * Reset clears it. Storing writes straight to the database and leaves the dictionary untouched.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Common;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Logging;

namespace ValteMex.Administration.DataProviders
{
	public class DatabaseProductCatalogProvider : IDatabaseProductCatalogProvider, IResetable
	{
		private static readonly Log log = new Log();

		private readonly ISqlDatabase sqlDatabase;
		/// <summary>
		/// Keyed by the requested catalog version, and only non-null results are stored.
		/// </summary>
		private readonly IDictionary<long, ProductCatalogModel> productCatalogModels = new Dictionary<long, ProductCatalogModel>();

		public DatabaseProductCatalogProvider(ISqlDatabase sqlDatabase)
		{
			Require.NotNull(sqlDatabase, nameof(sqlDatabase));

			this.sqlDatabase = sqlDatabase;
		}

		private ProductCatalogModel LoadProductCatalog(long version)
		{
			log.Debug($"Load Product Catalog from DB called with version {version}.");

			if (!this.IsProductCatalogsTableExists())
			{
				throw new InvalidOperationException("Table [dbo].[ProductCatalogs] does not exists.");
			}

			return this.sqlDatabase.Read(new GetProductCatalogQuery(version));
		}

		public void StoreProductCatalog(long version, ProductCatalogModel catalog, string productStage)
		{
			try
			{
				log.Info("Storing cached Product Catalog in database");
				this.sqlDatabase.Execute(new SetProductCatalogQuery(version, catalog, productStage));
				log.Info($"Product Catalog with {version} version successfully stored to database");
			}
			catch (Exception ex)
			{
				// Any database error is wrapped in a single exception type, with the original kept
				// as the inner exception.
				throw new InvalidOperationException("Error when writing ProductCatalogs to DB.", ex);
			}
		}

		private bool IsProductCatalogsTableExists()
		{
			// Matches on table name only, in any schema, and selects 1 or 0 for the boolean read.
			const string productCatalogsExistsQuery = "IF(EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'ProductCatalogs')) SELECT 1 ELSE SELECT 0";
			var dbQuery = new GetConditionQuery(productCatalogsExistsQuery);

			bool exists = this.sqlDatabase.Read(dbQuery);
			if (!exists)
			{
				log.Info("ProductCatalogs table does not exists in db.");
			}

			return exists;
		}

		public ProductCatalogModel GetProductCatalogModel(long version)
		{
			if (this.productCatalogModels.TryGetValue(version, out ProductCatalogModel cached))
			{
				return cached;
			}

			// A null result is returned but not cached, so a later call for that version queries
			// the database again.
			ProductCatalogModel catalog = this.LoadProductCatalog(version);
			// Stored under the requested version so the next call for it hits the cache.
			if (catalog != null)
			{
				this.productCatalogModels.Add(version, catalog);
			}

			return catalog;
		}

		public ValteMex.Administration.ProductCatalog.Model.ProductModel TryGetProductStageByCatalogVersion(Version version)
		{
			try
			{
				// The version becomes a number by dropping its dots, so 2020.2.1 becomes 202021.
				// Any exception, from parsing or from the query, is logged and turned into null.
				return this.GetProductStageByCatalogVersion(long.Parse(version.ToString().Replace(".", "")));
			}
			catch (Exception ex)
			{
				log.Warn($"Can not get ProductStage for version {version}", ex);
			}

			return null;
		}

		public ValteMex.Administration.ProductCatalog.Model.ProductModel GetProductStageByCatalogVersion(long version)
		{
			log.Debug($"Load ProductStage from DB called with version {version}.");

			if (!this.IsProductCatalogsTableExists())
			{
				throw new InvalidOperationException("Table [dbo].[ProductCatalogs] does not exists.");
			}

			try
			{
				// Query errors are wrapped here, while the missing-table exception above is thrown
				// unwrapped.
				return this.sqlDatabase.Read(new GetProductStageByVersionQuery(version));
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException("Error when reading ProductCatalogs from database.", ex);
			}
		}

		public bool IsLoaded => this.productCatalogModels.Count != 0;

		public void Reset(RefreshType type)
		{
			this.productCatalogModels.Clear();
		}
	}
}
