using System;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;
using Xunit;

namespace Administration.Tests
{
    public class ProductModelComparerTests
    {
        [Fact]
        public void ProductsWhoseIdsDifferOnlyInCaseAreOneProduct()
        {
            var products = new[]
            {
                new ProductModel { Id = "OrionPlatform", Version = new Version(2024, 1) },
                new ProductModel { Id = "orionplatform", Version = new Version(2024, 1) }
            };

            Assert.Single(products.Distinct(ProductModelEqualityComparer.Instance));
        }
    }
}
