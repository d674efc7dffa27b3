/*
 * Filters candidate module ids down to those that appear as products or bundles in the product
 * catalog. The set of catalog ids is built lazily under the refresh lock and is cleared by Reset
 * when the refresh service signals a refresh. ExtractModuleIds splits a comma-separated string and
 * then applies the same filter as FilterModuleIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// <para>Contains logic for getting possible module ids from product catalog</para>
    /// </summary>
    public class ModuleIdsExtractor : IModuleIdsExtractor, IResetable
    {
        /// <summary>
        /// Null until first use or after Reset. Ids are compared case-insensitively.
        /// </summary>
        private HashSet<string> productsIdsFromProductCatalog;
        private readonly IRefreshService refreshService;
        private readonly IProductCatalogProvider productCatalogProvider;

        public ModuleIdsExtractor(IRefreshService refreshService, IProductCatalogProvider productCatalogProvider)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));

            this.refreshService = refreshService;
            this.productCatalogProvider = productCatalogProvider;
            this.refreshService.Subscribe(this);
        }

        private HashSet<string> ProductsIdsFromProductCatalog
        {
            get
            {
                using (refreshService.LockRefresh())
                {
                    if (productsIdsFromProductCatalog == null)
                    {
                        // Only catalog items whose type counts as a product or bundle contribute
                        // ids. Loading can throw if the catalog provider cannot load the catalog.
                        var productIdCandidates = productCatalogProvider.GetProductCatalogModel().Catalog
                            .Where(item => item.Type.IsProductOrBundle())
                            .Select(item => item.Id)
                            .Distinct();
                        productsIdsFromProductCatalog = new HashSet<string>(productIdCandidates, StringComparer.OrdinalIgnoreCase);
                    }
                    return productsIdsFromProductCatalog;
                }
            }
        }
        
        /// <inheritdoc />
        public string[] ExtractModuleIds(string modulesString)
        {
            // Null or empty input returns an empty array without loading the catalog.
            if (string.IsNullOrEmpty(modulesString))
            {
                return new string[0];
            }

            // Empty pieces are removed before trimming, so whitespace-only pieces survive as empty
            // strings. For example, " A, ,b " gives "A", "", "b", and the filter then drops ""
            // unless the catalog has an empty id.
            IEnumerable<string> modules = modulesString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => id.Trim());

            return this.FilterModuleIds(modules);
        }

        /// <inheritdoc />
        public string[] FilterModuleIds(IEnumerable<string> candidateModules)
        {
            // The input order, original casing and duplicates are kept. The property, and
            // therefore its lock, is evaluated once for each candidate.
            IEnumerable<string> modules = candidateModules.Where(item => this.ProductsIdsFromProductCatalog.Contains(item));

            return modules.ToArray();
        }

        public void Reset(RefreshType type)
        {
            this.productsIdsFromProductCatalog = null;
        }
    }
}
