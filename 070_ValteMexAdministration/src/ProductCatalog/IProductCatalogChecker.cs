/*
 * Declares a single parameterless attempt to load a new catalog.
 */
namespace ValteMex.Administration.ProductCatalog
{
    public interface IProductCatalogChecker
    {
        void TryLoadNewCatalog();
    }
}
