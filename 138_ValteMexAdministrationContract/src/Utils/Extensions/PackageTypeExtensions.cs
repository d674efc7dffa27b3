/*
 * Predicates over PackageType that group its values, covering products, bundles, components and
 * OrionPackage in the combinations callers test for.
 */
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Contract.Utils.Extensions
{
    public static class PackageTypeExtensions
    {
        public static bool IsProduct(this PackageType packageType)
        {
            return packageType == PackageType.Product;
        }

        public static bool IsBundle(this PackageType packageType)
        {
            return packageType == PackageType.Bundle;
        }

        public static bool IsComponent(this PackageType packageType)
        {
            return packageType == PackageType.Component;
        }

        public static bool IsComponentOrOpkg(this PackageType packageType)
        {
            // OrionPackage counts here together with Component.
            return packageType == PackageType.Component || packageType == PackageType.OrionPackage;
        }

        public static bool IsProductOrBundle(this PackageType packageType)
        {
            return packageType == PackageType.Product || packageType == PackageType.Bundle;
        }

        public static bool IsProductOrBundleOrComponent(this PackageType packageType)
        {
            // Built from the two other predicates, so OrionPackage gives false here while
            // Component gives true.
            return packageType.IsProductOrBundle() || packageType.IsComponent();
        }
    }
}
