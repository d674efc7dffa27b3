/*
 * Builds a SelectedProduct from a catalog product through its checking constructor, so the ID is
 * upper-cased and all flags start false; SetProductToUpdate changes the given instance and returns
 * it for chaining.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Contract.ObjectModel.ProductConfiguration
{
    public static class SelectedProductExtensions
    {
        public static SelectedProduct ToSelectedProduct(this ProductModel product)
        {
            return new SelectedProduct(product.Id, product.Version);
        }

        public static SelectedProduct SetProductToUpdate(this SelectedProduct product, bool productToUpdate)
        {
            product.ProductToUpdate = productToUpdate;
            return product;
        }
    }
}
