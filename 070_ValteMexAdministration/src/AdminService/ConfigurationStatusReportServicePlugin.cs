/*
 * Admin plugin for IConfigurationStatusReportService; all it does is forward the WCF helper, the
 * service and two fixed name strings to AdminServicePluginBase.
 */
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class ConfigurationStatusReportServicePlugin : AdminServicePluginBase<IConfigurationStatusReportService>
    {
        public ConfigurationStatusReportServicePlugin(IWcfHelper wcfHelper, IConfigurationStatusReportService service) : base(wcfHelper, service, "ConfigurationStatusReportService",
            "ConfigurationStatusReportServiceNetTcpBindingConfig")
        {

        }
    }
}
