/*
 * Builds a command that deletes the registration message whose Id matches the value bound to @Id.
 * It removes nothing if no row matches.
 */
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.EvaluationLead.Registration
{
    public class DeleteEvaluationLeadInfoMessageSqlQuery : SqlDbCommand
    {
        public int Id { get; set; }

        public DeleteEvaluationLeadInfoMessageSqlQuery(int messageId)
        {
            Id = messageId;
        }

        public override string GetSqlQuery()
        {
            return @"DELETE FROM [dbo].[SWA_EvaluationLeadInfoMessage] WHERE [Id] = @Id";
        }
    }
}
