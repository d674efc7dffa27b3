/*
 * Declares operations on stored EvaluationLeadInfoMessage records: read all of them as an array,
 * add one from a plain string, update one by passing the whole message, and delete one by its
 * integer id.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.DataProviders.EvaluationLead.Registration
{
    public interface IEvaluationLeadInfoMessageDatabaseRepository
    {
        EvaluationLeadInfoMessage[] GetEvaluationLeadInfoMessages();

        void AddEvaluationLeadInfoMessage(string message);

        void UpdateEvaluationLeadInfoMessage(EvaluationLeadInfoMessage evaluationLeadInfoMessage);

        void DeleteEvaluationLeadInfoMessage(int messageId);
    }
}
