using System;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using ValteMex.Administration.DataProviders.EvaluationLead.Registration;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Orion.Security;
using Xunit;

namespace Administration.Tests
{
    public class EvaluationLeadTests
    {
        // The Orion database's SWA_EvaluationLeadInfoMessage table, as the add and update commands write it.
        private class MessageTable : ISqlDatabase
        {
            private readonly DataTable table = new DataTable();

            public MessageTable()
            {
                table.Columns.Add("Id", typeof(int));
                table.Columns.Add("Message", typeof(string));
                table.Columns.Add("CreatedOn", typeof(DateTimeOffset));
                table.Columns.Add("RetriesCount", typeof(int));
            }

            public void Execute(ISqlDbCommand sqlCommand)
            {
                if (sqlCommand is AddEvaluationLeadInfoMessageSqlQuery add)
                {
                    table.Rows.Add(table.Rows.Count + 1, add.Message, DateTimeOffset.Now, 0);
                }
                else if (sqlCommand is UpdateEvaluationLeadInfoMessageSqlQuery update)
                {
                    var row = table.Select($"Id = {update.Id}").Single();
                    row["Message"] = update.Message;
                    row["RetriesCount"] = update.RetriesCount;
                }
            }

            public void Execute(ISqlDbCommand sqlCommand, IUnitOfWork unitOfWork) => Execute(sqlCommand);

            public T Read<T>(ISqlDbQuery<T> sqlQuery) => sqlQuery.Read(table.CreateDataReader());

            public T Read<T>(ISqlDbQuery<T> sqlQuery, IUnitOfWork unitOfWork) => Read(sqlQuery);
        }

        // A cipher that, like Orion's, reads back only what it wrote.
        private class Base64Cipher : ICryptoHelper
        {
            public string Encrypt(string plainText) => Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));

            public string Encrypt(SecureString secret) => throw new NotSupportedException();

            public string Decrypt(string encryptedText) => Encoding.UTF8.GetString(Convert.FromBase64String(encryptedText));

            public SecureString DecryptSecure(string encryptedText) => throw new NotSupportedException();
        }

        [Fact]
        public void MessageUpdatedWithARetryReadsBackAsItWasQueued()
        {
            var repository = new EvaluationLeadInfoMessageDatabaseRepository(new MessageTable(), t => new ValteMexLogAdapter(t), new Base64Cipher());
            repository.AddEvaluationLeadInfoMessage("{\"Email\":\"lead@example.com\"}");

            var message = repository.GetEvaluationLeadInfoMessages().Single();
            message.RetriesCount++;
            repository.UpdateEvaluationLeadInfoMessage(message);

            var stored = Assert.Single(repository.GetEvaluationLeadInfoMessages());
            Assert.Equal("{\"Email\":\"lead@example.com\"}", stored.Message);
            Assert.Equal(1, stored.RetriesCount);
        }
    }
}
