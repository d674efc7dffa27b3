/*
 * Exposes the injected download-control service over WCF by passing it to the shared admin service
 * plugin base under fixed feature and binding configuration names.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.Download
{
    internal class DownloadControlServicePlugin : AdminServicePluginBase<IDownloadControlService>
    {
        public DownloadControlServicePlugin(IWcfHelper wcfHelper, IDownloadControlService service)
            : base(wcfHelper, service, "DownloadControlService", "DownloadControlNetTcpBindingConfig")
        {}
    }
}
