/*
 * Returns a description text for the given product id.
 */
namespace ValteMex.Administration.UpdateEngine
{
    public interface IProductDescriptionProvider
    {
        string GetDescription(string productId);
    }
}
