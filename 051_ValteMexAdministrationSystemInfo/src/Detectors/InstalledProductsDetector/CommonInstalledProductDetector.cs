/*
 * Finds which catalog entries for one given product id count as installed on this machine.
 * GetCustomProducts takes catalog entries matching productId whose type is a product. It keeps
 * those with a requirement met by a detected module whose id equals requirementId, and those that
 * have ever held a license. It then keeps only the highest version per id and drops any entry the
 * supplied expired-product detector flags. The license list is fetched once and shared by the
 * license-history check and the expiry check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class CommonInstalledProductDetector : ICommonInstalledProductDetector
    {
        private readonly ILicensesByServerRoleProvider licensesByServerRoleProvider;
        private readonly IProductCatalogProvider productCatalogProvider;

        public CommonInstalledProductDetector(ILicensesByServerRoleProvider licensesByServerRoleProvider, IProductCatalogProvider productCatalogProvider)
        {
            Require.NotNull(licensesByServerRoleProvider, nameof(licensesByServerRoleProvider));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));

            this.licensesByServerRoleProvider = licensesByServerRoleProvider;
            this.productCatalogProvider = productCatalogProvider;
        }

        /// <summary>
        /// Returns a new list, which is empty rather than null when nothing qualifies.
        /// </summary>
        public IEnumerable<ProductModel> GetCustomProducts(IEnumerable<ProductModel> detectedValidModules, string productId, string requirementId, IExpiredProductDetector expiredProductDetector)
        {
            var logProducts = productCatalogProvider.GetProductCatalogModel().Catalog
                .Where(x => x.IsEqual(productId))
                .Where(x => x.Type.IsProduct())
                .ToArrayIfNeeded();

            // Returning early means licenses are never fetched when the catalog has no matching
            // product entry.
            if (!logProducts.Any())
            {
                return new List<ProductModel>();
            }

            var licenses = licensesByServerRoleProvider.GetAllLicenses();

            // Filters run before grouping, so the newest version is chosen only among qualifying
            // entries. For example, if entries 2.0 and 2.1 of the same id both pass, only 2.1
            // survives, and only 2.1 is then given to the expiry check.
            var customLogProducts = logProducts
                .Where(x => IsAnyRequirementInstalled(x, detectedValidModules, requirementId))
                .Where(productModel => licensesByServerRoleProvider.CheckIfEverHadLicenseForProduct(productModel, licenses))
                .GroupBy(x => x.Id)
                .Select(x => x.OrderByDescending(y => y.Version).First())
                .Where(x => !expiredProductDetector.IsExpiredProductEvaluation(x, detectedValidModules, licenses)).ToList();
            return customLogProducts;
        }

        /// <summary>
        /// True when at least one of the product's requirements matches a detected module by name
        /// and version, and that module's id equals requirementId. False when the product has no
        /// requirements or no modules were detected.
        /// </summary>
        private static bool IsAnyRequirementInstalled(ProductModel productModel, IEnumerable<ProductModel> validModules, string requirementId)
        {
            return productModel.Requirements.Any(requirement =>
                validModules.Any(validModule =>
                    validModule.Id == requirementId && validModule.IsEqual(requirement.Name, requirement.Version)));
        }
    }
}
