/*
 * Builds a SQL query that fetches one named row from the WebSettings table and turns its
 * SettingValue, a JSON string, into an EvaluationLeadInfo that has only CustomerPersonalInfo set.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.Extensions;
using ValteMex.Administration.DataProviders.SqlClient;
using System;
using System.Data;
using Newtonsoft.Json;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class GetEvaluationLeadInfoFromWebSettingsSqlQuery : SqlDbQuery<EvaluationLeadInfo>
    {
        private readonly string settingName;

        public GetEvaluationLeadInfoFromWebSettingsSqlQuery(string settingName)
        {
            this.settingName = settingName;
        }

        public override string GetSqlQuery()
        {
            // Single quotes are doubled so that a name such as it's becomes it''s inside the SQL
            // string literal, keeping the literal closed where intended.
            string escapedSettingName = settingName?.Replace("'", "''");
            string getWebSetting = $@"SELECT SettingValue
                      FROM [WebSettings]
                      WHERE SettingName = '{escapedSettingName}'";

            return getWebSetting;
        }

        public override EvaluationLeadInfo Read(IDataReader dataReader)
        {
            EvaluationLeadInfo returnInfo = null;

            // Only the first row is read. With no matching row the method returns null, not a
            // blank record.
            if (dataReader.Read())
            {
                string settingValue = dataReader.GetString("SettingValue");
                returnInfo = new EvaluationLeadInfo
                {
                    CustomerPersonalInfo = string.IsNullOrEmpty(settingValue) ? new CustomerPersonalInfo() : JsonConvert.DeserializeObject<CustomerPersonalInfo>(settingValue)
                };
            }
            return returnInfo;
        }
    }
}
