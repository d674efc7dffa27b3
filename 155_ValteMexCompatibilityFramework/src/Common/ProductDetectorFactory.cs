using System;
using System.Linq;
using System.Reflection;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Common
{
    /// <summary>
    /// Picks the detector of this assembly whose Product attribute has the id or one of the names.
    /// </summary>
    public class ProductDetectorFactory : IProductDetectorFactory
    {
        public bool TryGetDetectorForProduct(string productId, out IProductDetector detector)
        {
            Type type = Assembly.GetExecutingAssembly().GetTypes().FirstOrDefault(t =>
            {
                var product = (ProductAttribute)Attribute.GetCustomAttribute(t, typeof(ProductAttribute));
                return product != null && typeof(IProductDetector).IsAssignableFrom(t)
                    && new[] { product.Id }.Concat(product.Names).Contains(productId, StringComparer.OrdinalIgnoreCase);
            });
            detector = type == null ? null : (IProductDetector)Activator.CreateInstance(type, true);
            return detector != null;
        }
    }
}
