/*
 * Lists every queued registration message with its id, decrypted text, creation time and retry
 * count, in the order the reader returns rows.
 */
using System.Collections.Generic;
using System.Data;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.Extensions;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.DataProviders.EvaluationLead.Registration
{
    public class GetEvaluationLeadInfoMessageSqlQuery : SqlDbQuery<EvaluationLeadInfoMessage[]>
    {
        private readonly ICryptoHelper cryptoHelper;

        public GetEvaluationLeadInfoMessageSqlQuery(ICryptoHelper cryptoHelper)
        {
            this.cryptoHelper = cryptoHelper;
        }

        public override string GetSqlQuery()
        {
            return @"SELECT Id, Message, CreatedOn, RetriesCount FROM [dbo].[SWA_EvaluationLeadInfoMessage] ";
        }

        public override EvaluationLeadInfoMessage[] Read(IDataReader dataReader)
        {
            var result = new List<EvaluationLeadInfoMessage>();
            while (dataReader.Read())
            {
                result.Add(new EvaluationLeadInfoMessage
                {
                    Id = dataReader.GetInt32("Id"),
                    Message = cryptoHelper.GetDecrypted(dataReader.GetString("Message")),
                    CreatedOn = dataReader.GetDatetimeOffset("CreatedOn").GetValueOrDefault(),
                    RetriesCount = dataReader.GetInt32("RetriesCount")
                });
            }

            // Returns an empty array when the table has no rows.
            return result.ToArray();
        }
    }
}
