using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.EvaluationLead.Registration
{
    /// <summary>
    /// Writes Message and RetriesCount for the given Id; Message is bound as given, with no
    /// encryption in this class.
    /// </summary>
    public class UpdateEvaluationLeadInfoMessageSqlQuery : SqlDbCommand
    {
        public int Id { get; set; }

        public string Message { get; set; }

        public int RetriesCount { get; set; }

        public UpdateEvaluationLeadInfoMessageSqlQuery(EvaluationLeadInfoMessage evaluationLeadInfoMessage)
        {
            Id = evaluationLeadInfoMessage.Id;
            Message = evaluationLeadInfoMessage.Message;
            RetriesCount = evaluationLeadInfoMessage.RetriesCount;
        }

        public override string GetSqlQuery()
        {
            // An unknown Id updates no row and raises no error.
            return @"UPDATE [dbo].[SWA_EvaluationLeadInfoMessage] SET Message = @Message, RetriesCount = @RetriesCount WHERE Id = @Id ";
        }
    }
}
