using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    ///     Provides name for license check (may be different from the product name)
    /// </summary>
    public interface ILicenseNameProvider
    {
        /// <summary>
        /// The licence name can be looked up from a catalog model, an installed product or a chain
        /// item.
        /// </summary>
        string GetLicenseName(ProductModel model);

        string GetLicenseName(InstalledProduct item);
        string GetLicenseName(InstallChainItem item);
    }
}
