/*
 * Finds conflicts within a set of products: pairs that the injected compatibility checker rejects,
 * and products whose Id occurs more than once. The checker is supplied at construction and is the
 * only source of compatibility decisions. Both methods take the product set as their argument and
 * keep no state between calls.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public class IncompatibleProductModelProvider : IIncompatibleProductModelProvider
    {
        private readonly IProductsCompatibilityChecker productsCompatibilityChecker;

        public IncompatibleProductModelProvider(IProductsCompatibilityChecker productsCompatibilityChecker)
        {
            Require.NotNull(productsCompatibilityChecker, nameof(productsCompatibilityChecker));

            this.productsCompatibilityChecker = productsCompatibilityChecker;
        }

        public IEnumerable<Tuple<ProductModel, ProductModel>> GetIncompatibleProducts(IEnumerable<ProductModel> products)
        {
            Require.NotNull(products, nameof(products));

            var productsAsArray = products.ToArrayIfNeeded();

            var incompatibleProducts = new List<Tuple<ProductModel, ProductModel>>();

            // Each unordered pair is checked exactly once: i runs forward and j runs backward down
            // to i + 1. With products A, B and C, the checked pairs are (A,C), (A,B) and (B,C).
            // With zero or one product the loop body never runs and the result is empty.
            for (var i = 0; i < productsAsArray.Length - 1; i++)
            {
                var leftProduct = productsAsArray[i];

                for (var j = productsAsArray.Length - 1; i < j; j--)
                {
                    var rightProduct = productsAsArray[j];

                    if (!this.productsCompatibilityChecker.AreProductsCompatible(leftProduct, rightProduct))
                    {
                        incompatibleProducts.Add(new Tuple<ProductModel, ProductModel>(leftProduct, rightProduct));
                    }
                }
            }

            return incompatibleProducts;
        }

        public IEnumerable<ProductModel> GetProductsWithMultipleInstances(IEnumerable<ProductModel> products)
        {
            Require.NotNull(products, nameof(products));

            // Every member of a group with a duplicated Id is returned, not only the extra copies.
            // For Ids [1, 2, 1], both products with Id 1 come back. The query is deferred, so it
            // runs only when the result is enumerated.
            return products
                .GroupBy(e => e.Id)
                .Where(g => g.Count() > 1)
                .SelectMany(g => g);
        }
    }
}
