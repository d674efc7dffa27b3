/*
 * Issues and consumes single-use login tokens kept in the LoginNonces table, each a random GUID
 * bound to an account name with an expiry time computed from the database clock. GenerateNonce
 * stores a token, TryNonceAuthentication consumes it so it succeeds only once, GetUserByNonce
 * reads it without consuming it, and CleanExpiredNonces purges old rows. Every expiry check
 * compares against GETDATE() on the server, so the application clock plays no part. Database
 * errors are logged and turned into an empty, Guid.Empty or false result rather than thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class LoginNonceDAL
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Looked up through WebSettingsDAL by the public constructor; its value is read as whole
        /// seconds.
        /// </summary>
        private const string LoginNonceExpirationSettingName = "LoginNonceExpirationInSeconds";
        private const int LoginNonceExpirationMaxValue = 300;

        /// <summary>
        /// Add new record to LoginNonces table and return nonce.
        /// </summary>
        private const string GenerateNonceQuery = @"INSERT INTO [LoginNonces]
                                                    VALUES (@nonceID, DATEADD(SS, @expirationInSeconds, GETDATE()), @accountID) SELECT Scope_Identity();";

        /// <summary>
        /// Search database for record with match on [LoginNonceID].
        /// Delete record after search even when there is no match.
        /// </summary>
        private const string TryNonceAuthenticationQuery = @"DELETE FROM [LoginNonces] OUTPUT DELETED.[AccountID]
                                                             WHERE [LoginNonceID] = @nonceID AND [Expiration] > GETDATE()

                                                             DELETE FROM [LoginNonces]
                                                             WHERE [LoginNonceID] = @nonceID";

        /// <summary>
        /// Unlike the authentication query, this only reads and leaves the row in place; the NOLOCK
        /// hint lets it see uncommitted rows.
        /// </summary>
        private const string GetUserByNonceQuery = @"SELECT [AccountID] FROM [LoginNonces] WITH(NOLOCK)
                                                             WHERE [LoginNonceID] = @nonceID AND [Expiration] > GETDATE()";

        private const string CleanExpiredNoncesQuery = @"DELETE FROM [LoginNonces]
                                                         WHERE [Expiration] < GETDATE()";

        /// <summary>
        /// Lifetime of a new nonce in seconds. It stays 120 unless the setting parses as an integer
        /// of at most 300, so a setting of 600 is ignored and 120 is kept.
        /// </summary>
        private int expirationInSeconds = 120;

        public LoginNonceDAL()
        {
            if (WebSettingsDAL.TryGet(LoginNonceExpirationSettingName, out string settingValue) && int.TryParse(settingValue, out int expirationValue))
            {
                if (expirationValue <= LoginNonceExpirationMaxValue)
                {
                    expirationInSeconds = expirationValue;
                    log.DebugFormat("Setting Login Nonce expiration to {0} seconds", expirationValue);
                }
            }
        }

        /// <summary>
        /// Takes the lifetime as given, without reading settings or applying the 300-second cap.
        /// </summary>
        internal LoginNonceDAL(int expirationInSeconds)
        {
            this.expirationInSeconds = expirationInSeconds;
        }

        /// <summary>
        /// The GUID is created here and returned to the caller, and the row only records it with
        /// its expiry. Failure returns Guid.Empty, which callers must treat as no nonce.
        /// </summary>
        public Guid GenerateNonce(string username)
        {
            log.Debug("Generating new login nonce");
            var newGuid = Guid.NewGuid();
            try
            {
                using (var command = SqlHelper.GetTextCommand(GenerateNonceQuery))
                {
                    command.Parameters.Add("@nonceID", SqlDbType.NVarChar, 255).Value = newGuid.ToString();
                    command.Parameters.Add("@expirationInSeconds", SqlDbType.Int).Value = expirationInSeconds;
                    command.Parameters.Add("@accountID", SqlDbType.NVarChar, 100).Value = username;

                    SqlHelper.ExecuteNonQuery(command);
                }

                log.Debug("Login Nonce generated successfully");
                return newGuid;
            }
            catch (Exception ex)
            {
                log.Error($"Error while trying to generate nonce for user {username}.", ex);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// ExecuteScalar yields the AccountID from the first DELETE's OUTPUT, which returns a row
        /// only for an unexpired match; the second DELETE then removes an expired row too. Because
        /// the row is gone either way, a second call with the same nonce fails.
        /// </summary>
        public bool TryNonceAuthentication(Guid nonce, out string username)
        {
            log.Debug("Validating Login nonce");
            try
            {
                using (var command = SqlHelper.GetTextCommand(TryNonceAuthenticationQuery))
                {
                    command.Parameters.AddWithValue("@nonceID", nonce.ToString());
                    object result = SqlHelper.ExecuteScalar(command);

                    if (result != null)
                    {
                        username = result.ToString();
                        log.Debug("Login nonce validated successfully");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error while trying nonce authentication.", ex);
            }

            // Reached on no match, an expired nonce or an exception; username must be assigned
            // here because it is an out parameter.
            username = string.Empty;
            return false;
        }

        public string GetUserByNonce(Guid nonce)
        {
            try
            {
                using (var command = SqlHelper.GetTextCommand(GetUserByNonceQuery))
                {
                    command.Parameters.AddWithValue("@nonceID", nonce.ToString());

                    // The scalar is cast straight to string; only an exception produces
                    // string.Empty.
                    return (string)SqlHelper.ExecuteScalar(command);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving user by nonce.", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Removes every row whose expiry has passed; database failures are logged and not
        /// rethrown.
        /// </summary>
        public void CleanExpiredNonces()
        {
            log.Debug("Cleaning expired nonces");
            try
            {
                using (var command = SqlHelper.GetTextCommand(CleanExpiredNoncesQuery))
                {
                    SqlHelper.ExecuteNonQuery(command);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error while trying remove expired nonces.", ex);
            }
        }
    }
}
