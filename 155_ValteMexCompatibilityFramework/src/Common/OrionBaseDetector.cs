using System;
using System.Linq;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Common
{
    /// <summary>
    /// Finds an installed module by the Version value of its key under the Orion registry key,
    /// trying the product id first and then its other names.
    /// </summary>
    internal abstract class OrionBaseDetector : IProductDetector
    {
        public bool TryGetInstalledProductInfo(out ProductDescription productDescription)
        {
            productDescription = null;
            var product = (ProductAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ProductAttribute));
            foreach (string name in new[] { product.Id }.Concat(product.Names))
            {
                string version = RegistrySettings.ReadValue(name, "Version");
                if (!string.IsNullOrEmpty(version))
                {
                    productDescription = new ProductDescription(product.Id, new ProductVersion(version));
                    return true;
                }
            }
            return false;
        }
    }
}
