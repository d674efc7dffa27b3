/*
 * Admin plugin for IEvaluationInformationService; its constructor only passes the WCF helper, the
 * service and two fixed name strings to AdminServicePluginBase.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class EvaluationInformationServicePlugin : AdminServicePluginBase<IEvaluationInformationService>
    {
        public EvaluationInformationServicePlugin(IWcfHelper wcfHelper, IEvaluationInformationService service)
            : base(wcfHelper, service, "EvaluationInformationService", "EvaluationInformationServiceNetTcpBindingConfig")
        {
        }
    }
}
