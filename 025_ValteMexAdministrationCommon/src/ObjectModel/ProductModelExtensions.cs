/*
 * Extension helpers over catalog product models. They pull resource links from the installer list
 * and compare identity with case ignored for ids but exact equality for versions. They also test
 * version ranges, classify products by stage and type, and convert to module and package reference
 * objects. None of them checks its product argument for null.
 */
using Castle.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
    public static class ProductModelExtensions
    {
        public static string GetReleaseNotes(this ProductModel product)
        {
            return GetResourceUriString(product, ResourceType.ReleaseNotes);
        }

        public static string GetProductInfo(this ProductModel product)
        {
            return GetResourceUriString(product, ResourceType.ProductInfo);
        }

        public static string GetMinimalRequirementsLink(this ProductModel product)
        {
            return GetResourceUriString(product, ResourceType.MinimalRequirements);
        }

        /// <summary>
        /// Uses an invariant, case-ignoring comparison, so orionplatform and OrionPlatform match. A
        /// null id matches only a null product id.
        /// </summary>
        public static bool IsEqual(this ProductModel product, string id)
        {
            return String.Equals(product.Id, id, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsEqual(this ProductModel product, ProductModel otherProduct)
        {
            return IsEqual(product, otherProduct.Id, otherProduct.Version);
        }

        /// <summary>
        /// Versions must be equal in every part, so 1.0 and 1.0.0 differ because one has no build
        /// part.
        /// </summary>
        public static bool IsEqual(this ProductModel product, string id, Version version)
        {
            return IsEqual(product, id) && product.Version == version;
        }

        public static bool IsEqual(this ProductModel product, PackageReference packageReference)
        {
            return IsEqual(product, packageReference.Name, packageReference.Version);
        }

        /// <summary>
        /// Both ends are inclusive: with min 1.0.0 and max 2.0.0, both 1.0.0 and 2.0.0 pass.
        /// </summary>
        public static bool InVersionCloseRange(this ProductModel product, Version minVersion, Version maxVersion)
        {
            return product.Version >= minVersion && product.Version <= maxVersion;
        }

        /// <summary>
        /// Both ends are exclusive: for that same range 1.0.0 and 2.0.0 fail, while 1.5.0 passes.
        /// </summary>
        public static bool InVersionOpenRange(this ProductModel product, Version minVersion, Version maxVersion)
        {
            return product.Version > minVersion && product.Version < maxVersion;
        }

        /// <summary>
        /// The lower end is inclusive and the upper end exclusive, so 1.0.0 passes and 2.0.0 fails.
        /// </summary>
        public static bool InVersionCloseLeftOpenRightRange(this ProductModel product, Version minVersion, Version maxVersion)
        {
            return product.Version >= minVersion && product.Version < maxVersion;
        }

        public static bool InVersionLowerThan(this ProductModel product, Version version)
        {
            return product.Version < version;
        }

        /// <summary>
        /// A product with no UpgradeFrom range accepts no source version. Otherwise the range
        /// decides.
        /// </summary>
        public static bool CanUpgradeFrom(this ProductModel product, Version version)
        {
            return product.UpgradeFrom != null && product.UpgradeFrom.IsInRange(version);
        }

        /// <summary>
        /// Counts as a hotfix when the stage is Hf, whatever the type. The typed hotfix checks
        /// below add a type test on top of this.
        /// </summary>
        public static bool IsHotfix(this ProductModel product)
        {
            return product.Stage == ProductStage.Hf;
        }

        public static bool IsProduct(this ProductModel product)
        {
            return product.Type.IsProduct();
        }

        public static bool IsBundle(this ProductModel product)
        {
            return product.Type.IsBundle();
        }

        public static bool IsProductHotfix(this ProductModel product)
        {
            return product.Type.IsProduct() && product.IsHotfix();
        }

        public static bool IsComponent(this ProductModel product)
        {
            return product.Type.IsComponent();
        }

        public static bool IsComponentHotfix(this ProductModel product)
        {
            return product.IsComponent() && product.IsHotfix();
        }

        /// <summary>
        /// Matches by id alone, ignoring case, and accepts any version.
        /// </summary>
        public static bool IsOrionPlatform(this ProductModel product)
        {
            return product.IsEqual("OrionPlatform");
        }

        /// <summary>
        /// Also requires the component type, so an OrionPlatform hotfix typed as a product does not
        /// count here.
        /// </summary>
        public static bool IsOrionPlatformHotfix(this ProductModel product)
        {
            return product.IsOrionPlatform() && product.IsComponentHotfix();
        }

        public static OrionModule ToOrionModule(this ProductModel product)
        {
            // The module name is upper-cased invariantly, so orionPlatform becomes ORIONPLATFORM.
            // The other fields are assigned directly from the product.
            return new OrionModule
            {
                ModuleName = product.Id.ToUpperInvariant(),
                Version = product.Version,
                DisplayName = product.Name,
                Stage = product.Stage,
                StageNumber = product.StageNumber
            };
        }

        public static PackageReference ToPackageReference(this ProductModel product)
        {
            return new PackageReference(product.Id, product.Version);
        }

        /// <summary>
        /// First throws InvalidOperationException when no requirement matches the package's own id.
        /// The package must therefore list itself among its requirements.
        /// </summary>
        public static PackageReference GetSelfRequirement(this ProductModel package)
        {
            return package.Requirements.First(x => x.IsEqual(package.Id));
        }

        /// <summary>
        /// Takes the first installer entry of the requested resource type. A missing entry or
        /// repository yields an empty string rather than null.
        /// </summary>
        private static string GetResourceUriString(ProductModel product, ResourceType resourceType)
        {
            var resource = product.Installers.FirstOrDefault(i => i.InstallType == resourceType);
            return resource?.Repository?.ToString() ?? string.Empty;
        }

        public static string ToIdVersionString(this ProductModel package)
        {
            // The result is the id, a colon and the version, for example Core:2.1.0. A null
            // version leaves nothing after the colon.
            return string.Format("{0}:{1}", package.Id, package.Version);
        }

        public static IEnumerable<PackageReference> GetRequirementsAndFeatures(this ProductModel package)
        {
            // Requirements come first, then each feature's package in feature order, with
            // duplicates kept. Both steps are lazy, so the lists are read only when the result is
            // enumerated.
            var featurePackages = package.Features.Select(x => x.Package);
            return package.Requirements.Concat(featurePackages);
        }
    }
}
