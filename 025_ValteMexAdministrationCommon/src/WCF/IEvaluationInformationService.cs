/*
 * Declares a WCF contract that reads and stores evaluation lead and customer details, reports
 * whether that information is lacking, and sets it to be sent for the chosen evaluation products.
 */
using System.ServiceModel;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IEvaluationInformationService
    {
        [OperationContract]
        EvaluationLeadInfo GetEvaluationLeadInfo();

        [OperationContract]
        void SetCustomerPersonalInfo(CustomerPersonalInfo evaluationLeadInfo);

        [OperationContract]
        bool IsLackOfEvaluationInformation();

        [OperationContract]
        void SetSendEvaluationInformation(string[] selectedEvalProducts);
    }
}
