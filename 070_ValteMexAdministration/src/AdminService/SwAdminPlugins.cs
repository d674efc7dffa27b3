/*
 * Defines two admin service plugins, one for upgrade termination and one for installer file
 * transfer. Each hands its service instance, a service name and a dedicated binding configuration
 * name to the admin service plugin base.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class UpgradeTerminationServicePlugin : AdminServicePluginBase<IUpgradeTerminationService>
    {
        public UpgradeTerminationServicePlugin(IWcfHelper wcfHelper, IUpgradeTerminationService service)
            : base(wcfHelper, service, "UpgradeTerminationService", "UpgradeTerminationServiceNetTcpBindingConfig")
        {
        }
    }

    internal class InstallerPlugin : AdminServicePluginBase<IFileTransferService>
    {
        public InstallerPlugin(IWcfHelper wcfHelper, IFileTransferService fileTransferService) : base(wcfHelper,
            fileTransferService, "InstallerFileTransferService",
            "InstallerNetTcpBindingConfig")
        {
        }
    }
}
