/*
 * Contract for offline installer download links, either for one product id or for a preflight
 * check of requested products against an install chain.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IOfflineInstallerDownloadLinkProvider
    {
        string GetLink(string productId);
        string GetLinkForPreflightCheck(string[] requestedProductIds, InstallChainModel chain);
    }
}
