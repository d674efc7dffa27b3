/*
 * Builds an insert command that queues one registration message in SWA_EvaluationLeadInfoMessage,
 * storing it encrypted.
 */
using ValteMex.Administration.DataProviders.EvaluationLead;
using ValteMex.Administration.DataProviders.EvaluationLead.Registration;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.DataProviders.EvaluationLead.Registration
{
    public class AddEvaluationLeadInfoMessageSqlQuery : SqlDbCommand
    {
        public string Message { get; set; }

        public AddEvaluationLeadInfoMessageSqlQuery(string message, ICryptoHelper cryptoHelper)
        {
            // Encryption happens at construction, so Message holds ciphertext, which
            // GetEvaluationLeadInfoMessageSqlQuery later decrypts.
            Message = cryptoHelper.GetEncrypted(message);
        }

        public override string GetSqlQuery()
        {
            return @"INSERT INTO [dbo].[SWA_EvaluationLeadInfoMessage] ([Message]) VALUES (@Message)";
        }
    }
}
