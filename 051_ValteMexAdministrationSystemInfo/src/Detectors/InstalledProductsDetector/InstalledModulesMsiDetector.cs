/*
 * Works out which catalog products are installed, using MSI data. It first collects the distinct
 * upgrade codes of catalog entries. When there is exactly one code, it asks the MSI reader for
 * that product and copies the catalog entry with the installed version and stage. If no MSI record
 * is found, it falls back to the legacy detector. When there are zero codes or more than one, each
 * code's installed product codes are mapped to catalog models through the selector, and only the
 * highest version per Id is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;


namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    
    public class InstalledModulesMsiDetector : IInstalledModulesMsiDetector
    {
        private readonly IProductCatalogProvider productCatalogProvider;
        private readonly IMsiPropertyExtractor msiPropertyExtractor;
        private readonly IMsiModuleProductModelSelector msiModuleProductModelSelector;

        
        private readonly IMsiInfoReader msiInfoReader;

        private readonly ILegacyModulesDetector legacyModulesDetector;

        private readonly IDatabaseProductCatalogProvider databaseProductCatalogProvider;

        
        public InstalledModulesMsiDetector(IProductCatalogProvider productCatalogProvider, IMsiInfoReader msiInfoReader, IMsiPropertyExtractor msiPropertyExtractor, IMsiModuleProductModelSelector msiModuleProductModelSelector, ILegacyModulesDetector legacyModulesDetector, IDatabaseProductCatalogProvider databaseProductCatalogProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(productCatalogProvider, "productCatalogProvider");
            Require.NotNull(msiInfoReader, "msiInfoReader");
            Require.NotNull(msiPropertyExtractor, "msiPropertyExtractor");
            Require.NotNull(msiModuleProductModelSelector, "msiModuleProductModelSelector");
            Require.NotNull(legacyModulesDetector, "legacyModulesDetector");
            this.productCatalogProvider = productCatalogProvider;
            this.msiInfoReader = msiInfoReader;
            this.msiPropertyExtractor = msiPropertyExtractor;
            this.msiModuleProductModelSelector = msiModuleProductModelSelector;
            this.legacyModulesDetector = legacyModulesDetector;
            this.databaseProductCatalogProvider = databaseProductCatalogProvider;
        }

        
        public IReadOnlyList<ProductModel> DetectInstalledProducts()
        {
            // The codes are read up to three times below (Count, First and the foreach), so they
            // are turned into an array once instead of being re-enumerated each time.
            Guid[] uniqueUpgradeCodesForProductsFromCatalog = GetUniqueUpgradeCodesForProductsFromCatalog().ToArrayIfNeeded();
            List<ProductModel> installedProducts = new List<ProductModel>();
            // With exactly one code the result holds at most one model. With zero codes the loop
            // below does nothing and an empty list is returned.
            if (uniqueUpgradeCodesForProductsFromCatalog.Count() == 1)
            {
                Guid product_upgrade_code = uniqueUpgradeCodesForProductsFromCatalog.First();
                // This takes the first catalog entry with this upgrade code in catalog order.
                // Unlike the code collection, it applies no type filter.
                ProductModel productModelFromCatalog = GetProductModelFromCatalog(product_upgrade_code);
                // The MSI lookup is keyed by the GUID in the string form given by
                // FormatGuidForInstalledProductSearch, not by the Guid itself.
                MsiDatabaseInfo installedProductInfo = msiInfoReader.GetInstalledProductInfo(product_upgrade_code.FormatGuidForInstalledProductSearch());
                if (null != productModelFromCatalog)
                {
                    if (installedProductInfo != null)
                    {
                        // The MSI ProductVersion is converted first, and that converted version is
                        // also the one used to look up the stage.
                        Version version = installedProductInfo.ProductVersion.ConvertMsiVersionToProductVersion();
                        installedProducts.Add(productModelFromCatalog.CopyProductModelWithChangedVersion(version, databaseProductCatalogProvider.TryGetProductStageByCatalogVersion(version)));
                    }
                    else
                    {
                        Version version;
                        // The out version is used only when the legacy check returns true.
                        // Otherwise nothing is added and the list stays empty.
                        if (legacyModulesDetector.IsLegacyOrionPlatformInstalled(out version))
                        {
                            installedProducts.Add(productModelFromCatalog.CopyProductModelWithChangedVersion(version, databaseProductCatalogProvider.TryGetProductStageByCatalogVersion(version)));
                        }
                    }
                }
                return installedProducts.AsReadOnly();
            }

            foreach (Guid upgradeCode in uniqueUpgradeCodesForProductsFromCatalog)
            {
                // Every product code installed under this upgrade code is passed to the selector,
                // and codes for which it returns null are dropped.
                IEnumerable<ProductModel> productModels = from model in from item in GetProductCodesFromInstalledMsi(upgradeCode)
                        select GetProductModelWithHighestVersionFromCatalog(item)
                    where model != null
                    select model;

                installedProducts.AddRange(productModels);
            }

            // Models are grouped by Id, and the one with the highest Version in each group is
            // kept. For example, "X" 1.0 and "X" 2.0 found under different upgrade codes yield
            // only "X" 2.0.
            return installedProducts.GroupBy((ProductModel installedModule) => installedModule.Id).Select((IGrouping<string, ProductModel> modules) => modules.OrderByDescending((ProductModel x) => x.Version).FirstOrDefault()).AsReadOnly();
        }

        private IEnumerable<Guid> GetUniqueUpgradeCodesForProductsFromCatalog()
        {
            // Only product, bundle or component entries with a non-empty upgrade code count.
            // Distinct ensures that a code shared by several entries is queried only once.
            return (from item in productCatalogProvider.GetProductCatalogModel().Catalog.Where((ProductModel item) => item.Type.IsProductOrBundleOrComponent()).Where((ProductModel item) => item.UpgradeCode != Guid.Empty)
                select item.UpgradeCode).Distinct();
        }

        private ProductModel GetProductModelFromCatalog(Guid upgradeCode)
        {
            return productCatalogProvider.GetProductCatalogModel().Catalog.FirstOrDefault((ProductModel item) => item.UpgradeCode.Equals(upgradeCode));
        }

        private IEnumerable<Guid> GetProductCodesFromInstalledMsi(Guid upgradeCode)
        {
            return msiPropertyExtractor.GetProductCodes(upgradeCode);
        }

        private ProductModel GetProductModelWithHighestVersionFromCatalog(Guid productCode)
        {
            return msiModuleProductModelSelector.SelectProductModel(productCode);
        }
    }
}
