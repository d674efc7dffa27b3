/*
 * Reads the stored evaluation lead record and decrypts it. The query selects a single row from
 * SWA_EvaluationLeadInfo. Read takes each text column, decrypts it with the injected crypto
 * helper, and builds an EvaluationLeadInfo with nested CustomerPersonalInfo. This reverses the
 * per-field encryption done by SetEvaluationLeadInfoSqlQuery, so both must use the same helper.
 */
using System.Data;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.Extensions;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class GetEvaluationLeadInfoSqlQuery : SqlDbQuery<EvaluationLeadInfo>
    {
        private readonly ICryptoHelper cryptoHelper;

        public GetEvaluationLeadInfoSqlQuery(ICryptoHelper cryptoHelper)
        {
            this.cryptoHelper = cryptoHelper;
        }

        public override string GetSqlQuery()
        {
            // SELECT * makes Read depend on column names rather than positions, including the
            // columns that the add-columns query adds later.
            return @"
                SELECT TOP 1 *
                FROM [dbo].[SWA_EvaluationLeadInfo]
            ";
        }

        public override EvaluationLeadInfo Read(IDataReader dataReader)
        {
            // Stays null when the table has no row.
            EvaluationLeadInfo evaluationLeadInfo = null;
            if (dataReader.Read())
            {
                var dluid = dataReader.GetString("DLUID");
                var company = dataReader.GetString("Company");
                var firstName = dataReader.GetString("FirstName");
                var lastName = dataReader.GetString("LastName");
                var email = dataReader.GetString("Email");
                var phone = dataReader.GetString("Phone");
                var zipCode = dataReader.GetString("ZipCode");
                var details = dataReader.GetString("Details");
                var country = dataReader.GetString("Country");
                var state = dataReader.GetString("State");
                var stdCode = dataReader.GetString("StdCode");
                // Opt-in is read separately because it is a nullable bit and is not encrypted.
                var isOptedIn = GetOptedInValue(dataReader);

                // Every text field except IsOptedIn goes through GetDecrypted, matching the fields
                // that the set command encrypts.
                evaluationLeadInfo = new EvaluationLeadInfo
                {
                    DLUID = cryptoHelper.GetDecrypted(dluid),
                    CustomerPersonalInfo = new CustomerPersonalInfo
                    {
                        Company = cryptoHelper.GetDecrypted(company),
                        FirstName = cryptoHelper.GetDecrypted(firstName),
                        LastName = cryptoHelper.GetDecrypted(lastName),
                        Email = cryptoHelper.GetDecrypted(email),
                        PhoneNumber = cryptoHelper.GetDecrypted(phone),
                        ZipCode = cryptoHelper.GetDecrypted(zipCode),
                        Country = cryptoHelper.GetDecrypted(country),
                        State = cryptoHelper.GetDecrypted(state),
                        StdCode = cryptoHelper.GetDecrypted(stdCode),
                        IsOptedIn = isOptedIn
                    },
                    Details = cryptoHelper.GetDecrypted(details),
                };
            }

            return evaluationLeadInfo;
        }

        private bool? GetOptedInValue(IDataReader dataReader)
        {
            // The column is created as BIT NULL, so rows can lack a value, and the DBNull check
            // keeps GetBoolean from being called on them.
            if (dataReader.IsDBNull(dataReader.GetOrdinal("IsOptedIn")))
            {
                return null;
            }

            return dataReader.GetBoolean("IsOptedIn");
        }
    }
}
