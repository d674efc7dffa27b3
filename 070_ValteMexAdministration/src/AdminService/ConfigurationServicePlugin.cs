/*
 * Admin plugin for IConfigurationService that only passes the helper, the service and its two
 * fixed name strings to AdminServicePluginBase.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class ConfigurationServicePlugin : AdminServicePluginBase<IConfigurationService>
    {
        public ConfigurationServicePlugin(IWcfHelper wcfHelper, IConfigurationService service) : base(wcfHelper, service, "ConfigurationService",
            "ConfigurationServiceNetTcpBindingConfig")
        {

        }
    }
}
