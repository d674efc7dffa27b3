/*
 * Hosts the Orion settings service through the shared admin plugin base, under the name
 * "OrionSettingsService" with the "OrionSettingsNetTcpBindingConfig" binding configuration.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.Orion.WCF
{
    internal class OrionSettingsServicePlugin : AdminServicePluginBase<IOrionSettingsService>
    {
        public OrionSettingsServicePlugin(IWcfHelper wcfHelper, IOrionSettingsService service)
            : base(
                wcfHelper,
                service,
                "OrionSettingsService",
                "OrionSettingsNetTcpBindingConfig")
        {
        }
    }
}
