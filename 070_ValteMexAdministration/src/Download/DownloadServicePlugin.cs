/*
 * Passes the download service to the plugin base class with its service name and the name of its
 * net.tcp binding configuration.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.Download
{
    class DownloadServicePlugin : AdminServicePluginBase<IDownloadService>
    {
        public DownloadServicePlugin(IWcfHelper wcfHelper, IDownloadService service)
            : base(wcfHelper, service, "DownloadService", "DownloadNetTcpBindingConfig")
        {
        }
    }
}
