namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// The product catalog with the products this installation may not see filtered out.
    /// </summary>
    public interface IFilteredProductCatalogProvider : IProductCatalogModelProvider
    {
        int GetVersion();
    }
}
