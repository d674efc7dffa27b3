/*
 * Finds the version of a product's platform requirement, taking the first requirement named
 * ORIONPLATFORM or CORE regardless of case. It returns null when neither is present.
 */
using System;
using System.Linq;

using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public static class ProductModelExtensions
    {
        public static Version GetCoreVersion(this ProductModel product)
        {
            Require.NotNull(product, nameof(product));

            // When both names occur, the order of the Requirements list decides which one wins.
            var requirement = product.Requirements
                .FirstOrDefault(IsOrionPlatformOrCore);

            if (requirement != null)
            {
                // The result is built by parsing the requirement version's string form, so that
                // string must be valid for System.Version.
                return new Version(requirement.Version.ToString());
            }

            return null;
        }

        private static bool IsOrionPlatformOrCore(ValteMex.ReleaseManagement.Model.PackageReference productModel) =>
            productModel.Name.Equals("ORIONPLATFORM", StringComparison.InvariantCultureIgnoreCase) ||
            productModel.Name.Equals("CORE", StringComparison.InvariantCultureIgnoreCase);
    }
}
