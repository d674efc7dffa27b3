/*
 * Passes the WCF helper and the IDiagnosticsService implementation to AdminServicePluginBase with
 * the fixed service name "DiagnosticsService" and a TCP binding configuration name.
 */
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.DiagnosticsService
{
    internal class DiagnosticsServicePlugin : ValteMex.Administration.Host.AdminServicePluginBase<IDiagnosticsService>
    {
        public DiagnosticsServicePlugin(IWcfHelper wcfHelper, IDiagnosticsService service)
            : base(wcfHelper, service, "DiagnosticsService", "DiagnosticsNetTcpBindingConfig")
        {
        }
    }
}
