/*
 * Passes the WCF helper and the IAuthenticationService implementation to AdminServicePluginBase,
 * together with two fixed strings: the service name "AuthenticationService" and a binding
 * configuration name.
 */
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.CentralizedUpgrade
{
    internal class AuthenticationServicePlugin : ValteMex.Administration.Host.AdminServicePluginBase<IAuthenticationService>
    {
        public AuthenticationServicePlugin(IWcfHelper wcfHelper, IAuthenticationService service)
            : base(wcfHelper, service, "AuthenticationService", "AuthenticationNetNamedBindingConfig")
        {
        }
    }
}
