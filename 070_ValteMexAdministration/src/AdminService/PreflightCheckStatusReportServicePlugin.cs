/*
 * Plugs the preflight check status report service into the admin service plugin base, handing it
 * the service instance, the service name and a binding configuration name of its own.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class PreflightCheckStatusReportServicePlugin : AdminServicePluginBase<IPreflightCheckStatusReportService>
    {
        public PreflightCheckStatusReportServicePlugin(IWcfHelper wcfHelper, IPreflightCheckStatusReportService service)
            : base(wcfHelper, service, "PreflightCheckStatusReportService", "PreflightCheckStatusReportServiceNetTcpBindingConfig")
        {
        }
    }
}
