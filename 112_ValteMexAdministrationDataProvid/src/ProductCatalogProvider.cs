/*
 * Filters product packages by hotfix mode, and finds release-stage packages dated after a global
 * cutoff. Outside hotfix mode, ProductsByModeFilter passes packages through unchanged. In hotfix
 * mode it keeps hotfixes tied to installed products plus platform hotfixes, and adds installed
 * bundles. FakeProductsByModeFilter returns its input as given. StageToGaDateAdjuster takes the
 * later of the host and model global dates, picks Rtm products and bundles released after it, and
 * logs their ids and versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductsByModeFilter
    {
        IEnumerable<ProductModel> Filter(IEnumerable<ProductModel> packages);
    }

    public class FakeProductsByModeFilter : IProductsByModeFilter
    {
        public IEnumerable<ProductModel> Filter(IEnumerable<ProductModel> packages)
        {
            return packages;
        }
    }

    public class ProductsByModeFilter : IProductsByModeFilter
    {
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IFilteredCatalogPackagesProvider filteredCatalogPackagesProvider;
        private readonly IHfModeProvider hfModeProvider;

        public ProductsByModeFilter(ICurrentSetupInfo currentSetupInfo,
            IFilteredCatalogPackagesProvider filteredCatalogPackagesProvider,
            IHfModeProvider hfModeProvider)
        {
            Require.NotNull(currentSetupInfo, "currentSetupInfo");
            Require.NotNull(filteredCatalogPackagesProvider, "filteredCatalogPackagesProvider");
            Require.NotNull(hfModeProvider, "hfModeProvider");

            this.currentSetupInfo = currentSetupInfo;
            this.filteredCatalogPackagesProvider = filteredCatalogPackagesProvider;
            this.hfModeProvider = hfModeProvider;
        }

        /// <summary>
        /// The result is a lazy query, so hotfix lookups run only when the caller enumerates it.
        /// </summary>
        public IEnumerable<ProductModel> Filter(IEnumerable<ProductModel> packages)
        {
            IEnumerable<ProductModel> result = packages;

            if (hfModeProvider.IsHotFixMode)
            {
                // A package stays when it equals any hotfix found for an installed non-bundle
                // product, or when it is a platform hotfix whether installed or not.
                result = result.Where(y => GetAllHfForInstalledProducts().Any(x => x.Equals(y)) || y.IsOrionPlatformHotfix());
                var bundles = currentSetupInfo.Products.Where(product => product.IsBundle()).ToArrayIfNeeded();
                if (bundles.Any())
                {
                    // Installed bundles are added even if absent from the input; Union drops any
                    // that are already kept.
                    result = result.Union(bundles);
                }
            }

            return result;
        }

        /// <summary>
        /// For each installed non-bundle product, yields the catalog hotfixes for its package
        /// reference; when there are none, yields the product itself only if it is a hotfix. For
        /// example, an installed hotfix with no catalog hotfixes still yields itself, so an equal
        /// package survives the filter.
        /// </summary>
        private IEnumerable<ProductModel> GetAllHfForInstalledProducts()
        {
            return
                currentSetupInfo.Products.Where(product => !product.IsBundle()).SelectMany(
                    product =>
                    {
                        var hfs =
                            filteredCatalogPackagesProvider.FindHotfixes(product.ToPackageReference()).ToList();
                        if (hfs.Any())
                        {
                            return hfs;
                        }

                        if (product.IsHotfix())
                        {
                            return new List<ProductModel> {product};
                        }

                        return Enumerable.Empty<ProductModel>();
                    });
        }
    }

    public interface IStageToGaDateAdjuster
    {
        void AlignRtmPackagesToGA(ProductCatalogModel model);
    }

    public class StageToGaDateAdjuster : IStageToGaDateAdjuster
    {
        private readonly IHostConfiguration hostConfiguration;
        private readonly Contract.Logger.ILogger logger;

        /// <summary>
        /// The logger is created once, keyed by this instance's runtime type.
        /// </summary>
        public StageToGaDateAdjuster(IHostConfiguration hostConfiguration, Func<Type, Contract.Logger.ILogger> loggerFactory)
        {
            Require.NotNull(hostConfiguration, "hostConfiguration");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.hostConfiguration = hostConfiguration;
            logger = loggerFactory(GetType());
        }

        public void AlignRtmPackagesToGA(ProductCatalogModel model)
        {
            // The cutoff is the later of the host and model dates; a null model date leaves the
            // host value in force.
            DateTime globalDateTime = hostConfiguration.GlobalDateTime;
            if (model.GlobalDateTime.HasValue)
            {
                if (model.GlobalDateTime.Value > globalDateTime)
                {
                    globalDateTime = model.GlobalDateTime.Value;
                }
                
            }
            
            // Only products or bundles in the Rtm stage with a release date strictly after the
            // cutoff are picked; one released exactly at the cutoff is left out.
            var packgesForAdjusting = model.Catalog.Where(p => p.Type.IsProductOrBundle()).Where(p => p.Stage == ProductStage.Rtm)
                .Where(x=>x.ReleaseDate>globalDateTime).ToList();

            if (packgesForAdjusting.Count > 0)
            {
                logger.Info(string.Format("aligning packages according global date: '{0}' ...",globalDateTime) +
                            string.Join(",",packgesForAdjusting.Select(p=> string.Format(" {0}:{1}", p.Id, p.Version))));
                packgesForAdjusting.ForEach(p => p.Stage = ProductStage.Rtm);
            }
        }
    }
}
