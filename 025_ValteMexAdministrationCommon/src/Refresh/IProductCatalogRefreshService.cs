/*
 * Declares one parameterless Refresh operation for the product catalog.
 */
namespace ValteMex.Administration.Common.Refresh
{
    public interface IProductCatalogRefreshService
    {
        void Refresh();
    }
}
