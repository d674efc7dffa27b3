/*
 * Checks whether the current Windows user can open the configured SQL Server database and is a
 * member of its db_owner role. The internal ValidateConnection passes the connection string
 * through OrionConfiguration.ParseConnectionString, then runs the private check. On success it
 * only logs at debug level. On failure it writes an error event log entry with the user's identity
 * and details, then shows the user-facing message. When asked to, it then exits the process with
 * code -1. SkipValidation is independent and only reads a process environment variable.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Diagnostics;

namespace ValteMex.Orion.Common
{
    internal static class WinSqlAuthentication
    {
        private static readonly ValteMex.Logging.Log Log = new ValteMex.Logging.Log();

        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern IntPtr GetConsoleWindow();

        /// <summary>
        /// A non-zero handle means the process has a console attached; DisplayUserError uses this
        /// to choose between console output and a message box.
        /// </summary>
        private static bool IsConsoleApplication()
        {
            return (GetConsoleWindow() != IntPtr.Zero);
        }

        /// <summary>
        /// The private constructor forces creation through Connected or Error, so
        /// SuccessfullyConnected is true only for Connected results, and Error results always carry
        /// both messages.
        /// </summary>
        private class ValidationResult
        {
            private ValidationResult() { }

            public bool SuccessfullyConnected { get; private set; }
            public string UserErrorMessage { get; private set; }
            public string DetailedErrorMessage { get; private set; }

            public static ValidationResult Connected()
            {
                return new ValidationResult() { SuccessfullyConnected = true };
            }

            public static ValidationResult Error(Exception exception)
            {
                if (exception == null)
                {
                    throw new ArgumentNullException("exception");
                }

                var sqlException = exception as System.Data.SqlClient.SqlException;
                // Error 18456 is SQL Server's login-failed error; the user message depends on
                // whether the account is a domain account, and the exception's State selects the
                // extra detail text.
                if (sqlException != null && sqlException.Number == 18456)
                {
                    var userErrorMessage = EnvironmentInfoHelper.IsCurrentUserDomainAccount() ? "You do not have the necessary permissions to connect to the database. Check the database server or contact the database administrator." 
                                                                                               : "You are attempting to open this application with a local account. You must be logged in as a domain user to connect to the database.";
                    var additionalInfo = GetAdditionalErrorInformation(sqlException);
                    // The detail holds the state description, a newline, and then the full
                    // exception text including its stack trace.
                    return new ValidationResult() { UserErrorMessage = userErrorMessage, DetailedErrorMessage = additionalInfo + Environment.NewLine + sqlException };
                }

                // Any other failure gets this generic message, including the permission exception
                // built in ValidateConnection when the user is not db_owner.
                return new ValidationResult()
                {
                    UserErrorMessage = "Could not connect to the ValteMex database. Ensure that the SQL server is running and accessible from this computer and that you are using an account with sufficient permissions to connect to the server.",
                    DetailedErrorMessage = exception.ToString()
                };
            }

            private static string GetAdditionalErrorInformation(SqlException sqlException)
            {
                // States not listed here, for example 3 or 4, fall through to the default text.
                switch (sqlException.State)
                {
                    case 1:
                        return "Error information is not available. This usually means you do not have permission to receive the error details. Contact your SQL Server administrator for more information.";

                    case 2:
                    case 5:
                        return "User ID is not valid.";

                    case 6:
                        return "An attempt was made to use a Windows login name with SQL Server Authentication.";

                    case 7:
                        return "Login is disabled, and the password is incorrect.";

                    case 8:
                        return "The password is incorrect.";

                    case 9:
                        return "Password is not valid.";

                    case 11:
                        return "Login is valid, but server access failed. One possible cause of this error is when the Windows user has access to SQL Server as a member of the local administrators group, but Windows is not providing administrator credentials. To connect, start the connecting program using the Run as administrator option, and then add the Windows user to SQL Server as a specific login.";

                    case 12:
                        return "Login is valid login, but server access failed.";

                    case 18:
                        return "Password must be changed.";

                    default:
                        return "Unexpected internal processing error.";
                }
            }
        }

        /// <summary>
        /// Opening the connection proves login rights, and IS_ROLEMEMBER then checks db_owner
        /// membership; the outcome is returned as a ValidationResult instead of being thrown.
        /// </summary>
        private static ValidationResult ValidateConnection(string connectionString)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand("SELECT IS_ROLEMEMBER('db_owner')", connection))
            {
                try
                {
                    connection.Open();

                    var isDbOwner = command.ExecuteScalar();
                    // IS_ROLEMEMBER returns 1 for a member, 0 for a non-member and NULL when the
                    // role or principal is not valid, so null, DBNull and 0 all count as
                    // insufficient permission; only a non-zero value such as 1 reaches Connected.
                    if (isDbOwner == null || System.Convert.IsDBNull(isDbOwner) || System.Convert.ToInt32(isDbOwner) == 0)
                    {
                        return ValidationResult.Error(new System.Exception("User does not have sufficient permissions to work with database"));
                    }

                    return ValidationResult.Connected();
                }
                catch (Exception exception)
                {
                    // Every exception from Open or ExecuteScalar is converted into an Error
                    // result, so callers never see it thrown.
                    return ValidationResult.Error(exception);
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        internal static void ValidateConnection(string connectionString, bool closeApplicationIfCannotConnect)
        {
            using (Log.Block("ValidateConnection"))
            {
                var result = ValidateConnection(OrionConfiguration.ParseConnectionString(connectionString, 5));
                if (result.SuccessfullyConnected)
                {
                    // validation success
                    Log.Debug("Succesfully validated cconnection to database for current user.");
                }
                else
                {
                    // The event log entry is written before the user message is shown, so it is
                    // recorded even while a message box blocks or before the process exits.
                    LogError(result);
                    DisplayUserError(result, closeApplicationIfCannotConnect);

                    if (closeApplicationIfCannotConnect)
                    {
                        // validation failed
                        Log.Info("Could not validate database connection for current user, exiting application.");
                        // This runs only after DisplayUserError returns, which for a message box
                        // is after the user dismisses it.
                        Environment.Exit(-1);
                    }
                }
            }
        }

        internal static bool SkipValidation()
        {
            // Only the process-level environment block is read; an unset variable or any value
            // other than a case-insensitive "true" returns false.
            var environmentVariable = Environment.GetEnvironmentVariable("_SWI_SkipWindowsSqlValidation", EnvironmentVariableTarget.Process);
            return environmentVariable != null && environmentVariable.Equals("true", StringComparison.InvariantCultureIgnoreCase);
        }

        private static void DisplayUserError(ValidationResult result, bool closeApplicationIfCannotConnect)
        {
            // The closing notice is appended on its own line only when the application is going to
            // exit.
            var message = string.Format("{0}{1}", result.UserErrorMessage, closeApplicationIfCannotConnect ? System.Environment.NewLine + "The application will close." : string.Empty);
            if (IsConsoleApplication())
            {
                Console.WriteLine(string.Format("ERROR : {0}", message));
            }
            else
            {
                MessageBoxHelper.ShowMessageBox("ValteMex", message, MessageType.Error);
            }
        }

        private static void LogError(ValidationResult result)
        {
            var userInfo = string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName);
            // The entry holds the user message, then the user line, then the detailed information,
            // separated by CRLF, and is logged as an Error entry.
            SWEventLogging.WriteEntry(string.Format(result.UserErrorMessage + "\r\nUser: {0}.\r\nError information: {1}", userInfo, result.DetailedErrorMessage), EventLogEntryType.Error);
        }
    }
}
