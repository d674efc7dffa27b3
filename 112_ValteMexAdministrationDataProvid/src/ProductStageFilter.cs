/*
 * Answers whether a product stage, or a product's stage, is allowed, by checking membership in a
 * stage array. That array is computed lazily and held in a ResetableLazy tied to the refresh
 * service. It combines the stages of custom products and components, the optional configured
 * product stage, and a fixed set of release stages. It adds more stages when the configured
 * catalog stage is Embedded or orders before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public class ProductStageFilter : IProductStageFilter
    {
        private readonly ResetableLazy<ProductStage[]> allowedStages;

        public ProductStageFilter(
            IRefreshService refreshService,
            IOptions options,
            ICustomPackagesProvider customPackagesProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(options, nameof(options));
            Require.NotNull(customPackagesProvider, nameof(customPackagesProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            // The lambda reads the options and custom packages each time the lazy value is
            // evaluated, so a re-evaluation after a reset sees their current values.
            allowedStages = new ResetableLazy<ProductStage[]>(refreshService, () => GetAllowedStages(customPackagesProvider, loggerFactory(GetType()), options.ProductStage, GetCatalogStage(options.CatalogStage)));
        }

        public bool Allow(ProductStage stage)
        {
            return AllowedStages.Contains(stage);
        }

        public bool Allow(ProductModel package)
        {
            return Allow(package.Stage);
        }

        private ProductStage[] AllowedStages => allowedStages.Value;

        private static ProductStage[] GetAllowedStages(ICustomPackagesProvider customPackagesProvider, ILogger logger, ProductStage? productStage = null, CatalogStage? catalogStage = null)
        {
            // Distinct here only removes repeated custom stages. This list then becomes the result
            // list, so every later Add goes into it.
            var customStages = GetCustomPackagesStages(customPackagesProvider).Distinct().ToList();
            if (customStages.Count > 0)
            {
                logger.Debug("Forced product stages by custom products/components:" + string.Join(",", customStages));
            }
            var allowedProductStages = customStages;
            if (productStage != null)
            {
                allowedProductStages.Add((ProductStage) productStage!);
            }
            // These three stages are added on every evaluation, whatever the options say.
            allowedProductStages.Add(ProductStage.BetaCandidate);
            allowedProductStages.Add(ProductStage.Rc);
            allowedProductStages.Add(ProductStage.Rtm);
            // GetCatalogStage never returns null, so this compares enum order. For example, the
            // option "embedded" parses case-insensitively to Embedded and takes the branch, adding
            // Internal and Preview.
            if (catalogStage <= CatalogStage.Embedded)
            {
                allowedProductStages.Add(ProductStage.Internal);
                allowedProductStages.Add(ProductStage.Preview);
                // BetaCandidate is already in the list at this point, so this Add only creates a
                // duplicate that the final Distinct removes.
                allowedProductStages.Add(ProductStage.BetaCandidate);
            }
            return allowedProductStages.Distinct().ToArray();
        }

        private static IEnumerable<ProductStage> GetCustomPackagesStages(ICustomPackagesProvider customPackagesProvider)
        {
            // Union removes product objects present in both lists, not repeated stages. Stages are
            // de-duplicated by the caller.
            return customPackagesProvider.Products.Union(customPackagesProvider.Components).Select(p => p.Stage);
        }

        private CatalogStage? GetCatalogStage(string stage)
        {
            // A null or unparseable string falls back to Auto, and the comparison is
            // case-insensitive.
            return Enum.TryParse(stage, true, out CatalogStage result) ? result : CatalogStage.Auto;
        }
    }
}
