/*
 * Declares read, add, update and delete operations for queued registration messages, each keyed by
 * message Id where one is needed.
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
