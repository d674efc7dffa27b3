/*
 * Declares a read returning EvaluationLeadInfo and three setters for the whole info, customer
 * personal info, and details.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public interface IEvaluationLeadInfoHandler
    {
        EvaluationLeadInfo GetAndSyncStorage();
        void Set(EvaluationLeadInfo info);
        void SetCustomerPersonalInfo(CustomerPersonalInfo info);
        void SetDetails(string details);
    }
}
