using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    ///     Load all packages and components from loaded product catalog
    /// </summary>
    public interface IProductCatalogProvider : IProductCatalogModelProvider
    {
        /// <summary>
        /// Returns the version of the loaded catalog.
        /// </summary>
        int GetVersion();

        /// <summary>
        /// Check IsLoaded before relying on this provider's output.
        /// </summary>
        bool IsLoaded { get; }
    }
}
