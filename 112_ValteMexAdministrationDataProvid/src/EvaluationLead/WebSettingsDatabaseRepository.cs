/*
 * Reads evaluation lead details stored under the activateLicenseFormUser web setting, and checks
 * whether that setting exists. Reads go through the injected database as query objects.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Common;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class WebSettingsDatabaseRepository : IWebSettingsDatabaseRepository
    {
        private readonly ISqlDatabase sqlDatabase;
        private readonly ILogger logger;

        private const string ActivateLicenseFormUserWebSetting = "activateLicenseFormUser";

        public WebSettingsDatabaseRepository(ISqlDatabase sqlDatabase, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(sqlDatabase, nameof(sqlDatabase));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.sqlDatabase = sqlDatabase;
            logger = loggerFactory(GetType());
        }

        public EvaluationLeadInfo GetEvaluationLeadInfoFromWebSettings()
        {
            logger.Debug("Get EvaluationLeadInfo from WebSettings");
                
            try
            {
                // The setting name passed to the query is the activateLicenseFormUser constant.
                return sqlDatabase.Read(new GetEvaluationLeadInfoFromWebSettingsSqlQuery(ActivateLicenseFormUserWebSetting));
            }
            catch (Exception ex)
            {
                logger.Error("Error when reading EvaluationLeadInfo from database.", ex);

                // On any read error the error is logged and an empty EvaluationLeadInfo is
                // returned, not null and not an exception.
                return new EvaluationLeadInfo();
            }
        }

        public bool SettingExists()
        {
            // The SQL hard-codes the same setting name as the constant and returns 1 or 0. This
            // method has no try block, so database errors reach the caller.
            string query = @"IF(EXISTS (SELECT * FROM [WebSettings] WHERE SettingName = 'activateLicenseFormUser')) SELECT 1 ELSE SELECT 0";
            return sqlDatabase.Read(new GetConditionQuery(query));
        }
    }
}
