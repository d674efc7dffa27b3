/*
 * WCF contract with two Task-based operations that send evaluation lead info; the second one
 * targets a single given product id.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace ValteMex.Administration.Contract.AdminService.WCF
{
    [ServiceContract]
    public interface IRegistrationService
    {
        [OperationContract]
        Task SendEvaluationLeadInfo();

        [OperationContract]
        Task SendInstantEvaluationLeadInfo(string productId);
    }
}
