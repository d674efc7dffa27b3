/*
 * Hosts the active diagnostics service as an admin plugin. nameof on the namespace yields only its
 * last segment, ActiveDiagnosticsService, which becomes the endpoint name alongside the net.tcp
 * binding configuration.
 */
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    internal class ActiveDiagnosticsServicePlugin: AdminServicePluginBase<IActiveDiagnosticsService>
    {
        public ActiveDiagnosticsServicePlugin(IWcfHelper wcfHelper, IActiveDiagnosticsService service)
            : base(wcfHelper, service, nameof(ValteMex.Administration.ActiveDiagnosticsService), "ActiveDiagnosticsNetTcpBindingConfig")
        {
        }
    }
}
