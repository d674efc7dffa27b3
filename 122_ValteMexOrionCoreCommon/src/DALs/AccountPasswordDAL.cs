/*
 * Reads and writes account credential data in the Accounts table through parameterized text
 * commands built by SqlHelper. CheckAdminPermissions tells whether an enabled account may
 * administer. GetPasswordHash loads the stored hash, salt and protocol for an enabled account, and
 * ChangePasswordHash writes a new set of them. The methods are static and share only the class
 * logger.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Accounts;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class AccountPasswordDAL
    {
        private static readonly Log Log = new Log();

        public static bool CheckAdminPermissions(string accountId)
        {
            // The query always yields one row holding 1 or 0, so the scalar converts to an int. An
            // unknown, disabled or non-admin account gives 0, and the method returns false.
            using (var cmd = SqlHelper.GetTextCommand("If Exists (Select 1 From Accounts Where Accounts.AccountID=@AccountId And Accounts.AccountEnabled = 'Y' and Accounts.AllowAdmin = 'Y')\r\n\t\t\t    Select 1\r\n\t        Else\r\n\t\t\t    Select 0"))
            {
                cmd.Parameters.AddWithValue("@AccountId", accountId);
                return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd)) > 0;
            }
        }


        public static PasswordHashInfo GetPasswordHash(string username, bool justForSystemAccountTypes)
        {
            var query = "SELECT TOP 1 PasswordHash, PasswordSalt, PasswordProtocol FROM Accounts WHERE AccountEnabled='Y' AND AccountID=@AccountID";
            if (justForSystemAccountTypes)
            {
                // Restricts the lookup to accounts whose AccountType is 0, so an account of any
                // other type gets null back as if it did not exist.
                query += " AND AccountType = 0";
            }
            using (var cmd = SqlHelper.GetTextCommand(query))
            {
                cmd.Parameters.AddWithValue("@AccountID", username);
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        var passwordHash = reader.GetString(0);
                        var salt = Convert.ToString(reader.GetValue(1));
                        // A NULL PasswordProtocol column falls back to Sha1NoSalt, and a stored
                        // byte is cast straight to the enum.
                        byte proto = reader[2] != DBNull.Value ? reader.GetByte(2) : (byte)PasswordProtocol.Sha1NoSalt;
                        PasswordProtocol protocol = (PasswordProtocol)proto;

                        return new PasswordHashInfo(passwordHash, salt, protocol);
                    }
                }
            }

            // Null means no enabled account matched, including the AccountType filter when it
            // applies.
            return null;
        }

        public static bool ChangePasswordHash(String username, String passwordHash, string salt, PasswordProtocol protocol)
        {
            // These argument checks sit outside the try block, so their exceptions reach the
            // caller instead of being logged and turned into false.
            if (String.IsNullOrEmpty(username))
            {
                throw new ArgumentException("username");
            }

            if (String.IsNullOrEmpty(passwordHash))
            {
                throw new ArgumentException("passwordHash");
            }

            if (String.IsNullOrEmpty(salt))
            {
                throw new ArgumentException("salt");
            }

            try
            {
                // Also clears PasswordExpirationDate, so the new password carries no expiry after
                // the update.
                using (var cmd = SqlHelper.GetTextCommand(@"UPDATE Accounts SET PasswordHash=@PasswordHash
                    ,PasswordSalt=@PasswordSalt,PasswordProtocol=@PasswordProtocol,PasswordExpirationDate=NULL
                    WHERE AccountID = @Username"))
                {
                    cmd.Parameters.AddWithValue("@PasswordHash", passwordHash);
                    cmd.Parameters.AddWithValue("@PasswordSalt", salt);
                    cmd.Parameters.AddWithValue("@PasswordProtocol", protocol);
                    cmd.Parameters.AddWithValue("@Username", username);

                    // True only when exactly one row changed, so an unknown account gives false.
                    // Database exceptions are logged below and also end in false.
                    return SqlHelper.ExecuteNonQuery(cmd) == 1;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Caught exception in ChangePasswordHash: \"{0}\". Exception details: {1}", ex.Message, ex);
            }

            return false;
        }
    }
}
