/*
 * Hosts the active diagnostics provider service as an admin plugin, passing the base class the
 * service instance, its endpoint name and its net.tcp binding configuration name.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.ActiveDiagnostics
{
    internal class ActiveDiagnosticProviderServicePlugin: AdminServicePluginBase<IActiveDiagnosticProviderService>
    {
        public ActiveDiagnosticProviderServicePlugin(IWcfHelper wcfHelper, IActiveDiagnosticProviderService service)
            : base(wcfHelper, service, "ActiveDiagnosticProviderService", "ActiveDiagnosticProviderNetTcpBindingConfig")
        {
        }
    }
}
