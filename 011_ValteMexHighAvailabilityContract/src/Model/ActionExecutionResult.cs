/*
 * Outcome of an action: an exit code plus one message for the log and one for users, built through
 * the static factory methods.
 */
using System;

namespace ValteMex.HighAvailability.Contract.Model
{
    public class ActionExecutionResult
    {
        public ActionExitCode ExitCode { get; set; }

        public string LogFileMessage { get; set; }

        public string UserFriendlyMessage { get; set; }

        /// <summary>
        /// Up result with both messages left null.
        /// </summary>
        public static ActionExecutionResult CreateUpResult()
        {
            return new ActionExecutionResult { ExitCode = ActionExitCode.Up };
        }

        public static ActionExecutionResult CreateResult(ActionExitCode exitCode, string logFileMessage, string userReadMessage)
        {
            return new ActionExecutionResult { ExitCode = exitCode, LogFileMessage = logFileMessage, UserFriendlyMessage = userReadMessage };
        }

        public override string ToString()
        {
            return StringExtensions.SafeFormat("ActionExecutionResult {{ ExitCode={0}, LogFileMessage='{1}', UserFriendlyMessage='{2}' }}", ExitCode, LogFileMessage, UserFriendlyMessage);
        }

        /// <summary>
        /// Maps any caught exception to NotRunning, logging the full exception text including its
        /// stack trace while showing users only its Message.
        /// </summary>
        public static ActionExecutionResult CreateNotRunningActionResultFromException(Exception e)
        {
            return CreateResult(ActionExitCode.NotRunning, e.ToString(), e.Message);
        }
    }
}
