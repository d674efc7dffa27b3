/*
 * Builds a command that saves the single evaluation lead record. The constructor encrypts every
 * text field of the given info with the crypto helper. GetEvaluationLeadInfoSqlQuery decrypts
 * those same fields when reading, so the two must agree on the field list and the helper. Property
 * names match the @ parameters in the SQL text.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.EvaluationLead;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class SetEvaluationLeadInfoSqlQuery : SqlDbCommand
    {
        public string DLUID { get; set; }

        public string Company { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string ZipCode { get; set; }

        public string Details { get; set; }

        public string Country { get; set; }

        public string State { get; set; }

        public string StdCode { get; set; }

        public bool? IsOptedIn { get; set; }

        public SetEvaluationLeadInfoSqlQuery(EvaluationLeadInfo info, ICryptoHelper cryptoHelper)
        {
            // The constructor reads CustomerPersonalInfo without a null check, so info must carry
            // one.
            DLUID = cryptoHelper.GetEncrypted(info.DLUID);
            Company = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.Company);
            FirstName = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.FirstName);
            LastName = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.LastName);
            Email = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.Email);
            Phone = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.PhoneNumber);
            ZipCode = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.ZipCode);
            Details = cryptoHelper.GetEncrypted(info.Details);
            Country = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.Country);
            State = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.State);
            StdCode = cryptoHelper.GetEncrypted(info.CustomerPersonalInfo.StdCode);
            // The opt-in flag is stored as a plain nullable bit, not encrypted.
            IsOptedIn = info.CustomerPersonalInfo.IsOptedIn;
        }

        public override string GetSqlQuery()
        {
            // The UPDATE has no WHERE, so it overwrites every existing row. If it affects no rows,
            // as with an empty table, the INSERT runs, so the table ends with at least one row
            // holding these values.
            return "UPDATE [dbo].[SWA_EvaluationLeadInfo] SET [DLUID] = @DLUID, [Company] = @Company, " +
                   "[FirstName] = @FirstName, [LastName] = @LastName, [Email] = @Email, " +
                   "[Phone] = @Phone, [ZipCode] = @ZipCode, [Details] = @Details, " +
                   "[Country] = @Country, [State] = @State, [StdCode] = @StdCode, " +
                   "[IsOptedIn] = @IsOptedIn " +
                   "IF @@ROWCOUNT= 0 INSERT INTO [dbo].[SWA_EvaluationLeadInfo] ([DLUID], [Company], [FirstName], " +
                   "[LastName], [Email], [Phone], [ZipCode], [Details], " +
                   "[Country], [State], [StdCode], [IsOptedIn]) " +
                   "VALUES (@DLUID, @Company, @FirstName, @LastName, @Email, @Phone, @ZipCode, @Details, @Country, @State, @StdCode, @IsOptedIn)";
        }
    }
}
