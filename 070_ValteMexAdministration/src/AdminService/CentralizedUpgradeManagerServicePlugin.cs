/*
 * Admin plugin for ICentralizedUpgradeManagerService with no behaviour of its own: the constructor
 * hands the WCF helper, the service and two fixed name strings to AdminServicePluginBase.
 */
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class CentralizedUpgradeManagerServicePlugin : AdminServicePluginBase<ICentralizedUpgradeManagerService>
    {
        public CentralizedUpgradeManagerServicePlugin(IWcfHelper wcfHelper, ICentralizedUpgradeManagerService service) : base(wcfHelper, service, "CentralizedUpgradeManagerService",
            "CentralizedUpgradeManagerServiceNetTcpBindingConfig")
        {

        }
    }
}
