/*
 * Admin plugin for IInstallationStatusReportService; all it does is hand the WCF helper, the
 * service and two fixed name strings to AdminServicePluginBase.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class InstallationStatusReportServicePlugin : AdminServicePluginBase<IInstallationStatusReportService>
    {
        public InstallationStatusReportServicePlugin(IWcfHelper wcfHelper, IInstallationStatusReportService service) : base(wcfHelper, service, "InstallationStatusReportService",
            "InstallationStatusReportServiceNetTcpBindingConfig")
        {

        }
    }
}
