/*
 * Gives logged access to the queued registration messages. Each operation builds the matching SQL
 * query or command object and runs it on the injected database, and the crypto helper is passed
 * along so that message text is encrypted on write and decrypted on read. Every call logs at debug
 * level first. Reading handles failures differently from the write paths.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.DataProviders.EvaluationLead.Registration
{
    public class EvaluationLeadInfoMessageDatabaseRepository : IEvaluationLeadInfoMessageDatabaseRepository
    {
        private readonly ISqlDatabase sqlDatabase;
        private readonly ILogger logger;
        private readonly ICryptoHelper cryptoHelper;

        public EvaluationLeadInfoMessageDatabaseRepository(ISqlDatabase sqlDatabase, Func<Type, ILogger> loggerFactory,
            ICryptoHelper cryptoHelper)
        {
            Require.NotNull(sqlDatabase, nameof(sqlDatabase));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(cryptoHelper, nameof(cryptoHelper));

            this.sqlDatabase = sqlDatabase;
            // The logger is created once, for the runtime type of this instance.
            logger = loggerFactory(GetType());
            this.cryptoHelper = cryptoHelper;
        }

        public EvaluationLeadInfoMessage[] GetEvaluationLeadInfoMessages()
        {
            logger.Debug($"Get EvaluationLeadInfoMessages called.");
            try
            {
                return sqlDatabase.Read<EvaluationLeadInfoMessage[]>(
                    new GetEvaluationLeadInfoMessageSqlQuery(cryptoHelper));
            }
            catch (Exception ex)
            {
                logger.Error("Error when reading EvaluationLeadInfoMessages from database.", ex);
                // On any read error the error is logged and an empty array is returned, so callers
                // see a failure the same as having no queued messages.
                return new EvaluationLeadInfoMessage[] { };
            }
        }

        public void AddEvaluationLeadInfoMessage(string message)
        {
            logger.Debug($"Add EvaluationLeadInfoMessages called.");
            try
            {
                sqlDatabase.Execute(new AddEvaluationLeadInfoMessageSqlQuery(message, cryptoHelper));
            }
            catch (Exception ex)
            {
                logger.Error("Error when writing EvaluationLeadInfoMessages to DB.", ex);
                // Add, update and delete log the error and then rethrow with the original stack
                // trace, so callers still see the failure.
                throw;
            }
        }

        public void UpdateEvaluationLeadInfoMessage(EvaluationLeadInfoMessage evaluationLeadInfoMessage)
        {
            logger.Debug($"Update EvaluationLeadInfoMessages called.");
            try
            {
                // Message is plain text, as read; the command encrypts it as the add path does.
                sqlDatabase.Execute(new UpdateEvaluationLeadInfoMessageSqlQuery(evaluationLeadInfoMessage, cryptoHelper));
            }
            catch (Exception ex)
            {
                logger.Error("Error when updating EvaluationLeadInfoMessages to DB.", ex);
                throw;
            }
        }

        public void DeleteEvaluationLeadInfoMessage(int messageId)
        {
            logger.Debug($"Delete EvaluationLeadInfoMessages called.");
            try
            {
                // The command deletes only the row with this Id.
                sqlDatabase.Execute(new DeleteEvaluationLeadInfoMessageSqlQuery(messageId));
            }
            catch (Exception ex)
            {
                logger.Error("Error when deleting EvaluationLeadInfoMessages from DB.", ex);
                throw;
            }
        }
    }
}
