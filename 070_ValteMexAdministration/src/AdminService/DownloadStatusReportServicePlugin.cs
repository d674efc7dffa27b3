/*
 * Admin plugin for IDownloadStatusReportService; the constructor only forwards the helper, the
 * service and two fixed name strings to AdminServicePluginBase.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class DownloadStatusReportServicePlugin : AdminServicePluginBase<IDownloadStatusReportService>
    {
        public DownloadStatusReportServicePlugin(IWcfHelper wcfHelper, IDownloadStatusReportService service) : base(wcfHelper, service, "DownloadStatusReportService",
            "DownloadStatusReportServiceNetTcpBindingConfig")
        {
        }
    }
}
