/*
 * Admin plugin for IEnvironmentSettingsProviderService that forwards to AdminServicePluginBase the
 * same "DefaultNetTcpBindingConfig" name used by AdminServicePlugin's secure host.
 */
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService;

internal class EnvironmentSettingsProviderServicePlugin : AdminServicePluginBase<IEnvironmentSettingsProviderService>
{
    public EnvironmentSettingsProviderServicePlugin(IWcfHelper wcfHelper, IEnvironmentSettingsProviderService service) : base(wcfHelper, service,
        "EnvironmentSettingsProviderService", "DefaultNetTcpBindingConfig")
    {
    }
}
