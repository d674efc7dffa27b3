/*
 * Returns suggested products for the given product ids.
 */
namespace ValteMex.Administration.UpdateEngine
{
    public interface ISuggestedProductsProvider
    {
        string[] GetSuggestedProducts(string[] productsIds);
    }
}
