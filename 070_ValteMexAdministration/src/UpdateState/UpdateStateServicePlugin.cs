/*
 * Hosts the update state service as an admin service plugin, handing the base class the WCF
 * helper, the service instance, the feature name and the name of its net.tcp binding
 * configuration.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.UpdateState
{
    internal class UpdateStateServicePlugin : AdminServicePluginBase<IUpdateStateService>
    {
        public UpdateStateServicePlugin(
            IWcfHelper wcfHelper,
            IUpdateStateService service)
            : base(wcfHelper,
                service,
                "UpdateStateService",
                "UpdateStateNetTcpBindingConfig")
        {
        }
    }
}
