/*
 * Admin plugin for IDatabaseCredentialsService; its constructor only forwards the WCF helper, the
 * service and two fixed name strings to AdminServicePluginBase.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class DatabaseCredentialsServicePlugin : AdminServicePluginBase<IDatabaseCredentialsService>
    {
        public DatabaseCredentialsServicePlugin(IWcfHelper wcfHelper, IDatabaseCredentialsService service) : base(wcfHelper, service, "DatabaseCredentialsService",
            "DatabaseCredentialsServiceNetTcpBindingConfig")
        {
        }
    }
}
