/*
 * Plugs the registration service into the admin service plugin base under its service name, with
 * the binding configuration name EvaluationInformationServiceNetTcpBindingConfig.
 */
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class RegistrationServicePlugin : AdminServicePluginBase<IRegistrationService>
    {
        public RegistrationServicePlugin(IWcfHelper wcfHelper, IRegistrationService service)
            : base(wcfHelper, service, "RegistrationService", "EvaluationInformationServiceNetTcpBindingConfig")
        {
        }
    }
}
