using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.DataProviders.EvaluationLead.Registration
{
    /// <summary>
    /// Writes Message and RetriesCount for the given Id; Message is given in plain text and is
    /// encrypted before the update, as the add command stores it.
    /// </summary>
    public class UpdateEvaluationLeadInfoMessageSqlQuery : SqlDbCommand
    {
        public int Id { get; set; }

        public string Message { get; set; }

        public int RetriesCount { get; set; }

        public UpdateEvaluationLeadInfoMessageSqlQuery(EvaluationLeadInfoMessage evaluationLeadInfoMessage, ICryptoHelper cryptoHelper)
        {
            Id = evaluationLeadInfoMessage.Id;
            Message = cryptoHelper.GetEncrypted(evaluationLeadInfoMessage.Message);
            RetriesCount = evaluationLeadInfoMessage.RetriesCount;
        }

        public override string GetSqlQuery()
        {
            // An unknown Id updates no row and raises no error.
            return @"UPDATE [dbo].[SWA_EvaluationLeadInfoMessage] SET Message = @Message, RetriesCount = @RetriesCount WHERE Id = @Id ";
        }
    }
}
