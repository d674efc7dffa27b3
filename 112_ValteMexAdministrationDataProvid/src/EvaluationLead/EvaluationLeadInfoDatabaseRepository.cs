/*
 * Stores one evaluation lead record in a SQL table and reads it back, passing an ICryptoHelper to
 * the get and set query objects that do the SQL work. Get returns an empty record rather than
 * null, both when the read yields nothing and when it throws, so callers never see a database
 * failure on reads. The per-part setters read the whole record, replace one part and write it all
 * back through Set, which logs and rethrows its failures. TableExists also updates an existing
 * table's schema, adding four columns when they are not all present.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Common;
using ValteMex.Administration.DataProviders.SqlClient;
using System;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class EvaluationLeadInfoDatabaseRepository : IEvaluationLeadInfoDatabaseRepository
    {
        private readonly ISqlDatabase sqlDatabase;
        private readonly ILogger logger;
        private readonly ICryptoHelper cryptoHelper;

        /// <summary>
        /// The logger is created once per instance from the factory, keyed by the runtime type of
        /// this object.
        /// </summary>
        public EvaluationLeadInfoDatabaseRepository(ISqlDatabase sqlDatabase, Func<Type, ILogger> loggerFactory,
            ICryptoHelper cryptoHelper)
        {
            Require.NotNull(sqlDatabase, nameof(sqlDatabase));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(cryptoHelper, nameof(cryptoHelper));
            this.sqlDatabase = sqlDatabase;
            this.logger = loggerFactory(GetType());
            this.cryptoHelper = cryptoHelper;
        }

        public EvaluationLeadInfo Get()
        {
            logger.Debug("Get EvaluationLeadInfo called.");

            try
            {
                // The ?? turns a null query result into a blank record, so callers of Get and the
                // part getters never receive null.
                return this.sqlDatabase.Read<EvaluationLeadInfo>(new GetEvaluationLeadInfoSqlQuery(cryptoHelper)) ?? new EvaluationLeadInfo();
            }
            catch (Exception e)
            {
                // Read errors are swallowed here: the error is logged and a blank record comes
                // back, so Get cannot tell a failed read from an empty result.
                logger.Error("Error when reading EvaluationLeadInfo from database.", e);
                return new EvaluationLeadInfo();
            }
        }

        public CustomerPersonalInfo GetCustomerPersonalInfo()
        {
            // Each part getter runs its own full read, so asking for two parts costs two database
            // reads.
            return Get().CustomerPersonalInfo;
        }

        public string GetDLUID()
        {
            return Get().DLUID;
        }

        public string GetDetails()
        {
            return Get().Details;
        }

        public void Set(EvaluationLeadInfo info)
        {
            try
            {
                sqlDatabase.Execute(new SetEvaluationLeadInfoSqlQuery(info, cryptoHelper));
            }
            catch (Exception e)
            {
                logger.Error("Error when writing EvaluationLeadInfo to DB.", e);
                // A bare throw keeps the original stack trace and lets a failed write abort the
                // per-part setters that call Set.
                throw;
            }
        }

        /// <summary>
        /// Runs the same query as Get but without the catch, so a read failure reaches the setter
        /// instead of becoming a blank record that would then overwrite the stored one.
        /// </summary>
        private EvaluationLeadInfo ReadForUpdate()
        {
            return this.sqlDatabase.Read<EvaluationLeadInfo>(new GetEvaluationLeadInfoSqlQuery(cryptoHelper)) ?? new EvaluationLeadInfo();
        }

        /// <summary>
        /// Read-modify-write: the whole record is rewritten with one part replaced. If the read
        /// fails, the error propagates and nothing is written.
        /// </summary>
        public void SetCustomerPersonalInfo(CustomerPersonalInfo info)
        {
            EvaluationLeadInfo eval = ReadForUpdate();
            eval.CustomerPersonalInfo = info;
            Set(eval);
        }

        public void SetDLUID(string DLUID)
        {
            EvaluationLeadInfo eval = ReadForUpdate();
            eval.DLUID = DLUID;
            Set(eval);
        }

        public void SetDetails(string details)
        {
            EvaluationLeadInfo eval = ReadForUpdate();
            eval.Details = details;
            Set(eval);
        }

        public bool TableExists()
        {
            // Matches the table by name only, with no schema filter, and reads the 1 or 0 result
            // as a bool.
            string query = "IF(EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'SWA_EvaluationLeadInfo')) SELECT 1 ELSE SELECT 0";
            var tableExists = sqlDatabase.Read<bool>(new GetConditionQuery(query));

            if(tableExists)
            {
                //Check if table have new columns
                string checkForNewColumns = "if((SELECT count(*) FROM sys.columns" +
                    " WHERE object_id = OBJECT_ID(N'SWA_EvaluationLeadInfo') AND name IN('Country', 'State', 'StdCode', 'IsOptedIn')) = 4) SELECT 1 ELSE SELECT 0";

                if(!sqlDatabase.Read<bool>(new GetConditionQuery(checkForNewColumns)))
                {
                    logger.Info("EvaluationInfo table will be modified with new additional columns: 'Country', 'State', 'StdCode', 'IsOptedIn'.");
                    // The add-columns query runs through Read and its bool result is ignored. A
                    // failure here propagates out of TableExists.
                    sqlDatabase.Read<bool>(new GetEvaluationLeadInfoSqlAddColumnsQuery());
                }
            }
            else
            {
                logger.Info("EvaluationInfo table does not exists in db.");
            }

            // The result reports whether the table existed before any column work, so true can
            // follow a call that just added columns.
            return tableExists;
        }
    }
}
