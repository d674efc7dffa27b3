/*
 * Builds SilentRunnerException instances with messages and exit codes for the silent installer.
 * Plain exceptions keep their message and get ExitCode.Error, while aggregate exceptions are
 * flattened into one line per leaf message. For preflight failures it reads customer issues for
 * the previous install chain from the cached diagnostics client. It keeps the issues of a given
 * type that match the caller's predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.Silent.Exceptions;
using ValteMex.Administration.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.Installer.Silent
{
    internal class SilentRunnerExceptionFactory : ISilentRunnerExceptionFactory
    {
        private readonly ICachingDiagnosticsClient diagnosticsClient;

        public SilentRunnerExceptionFactory(ICachingDiagnosticsClient diagnosticsClient)
        {

            Require.NotNull(diagnosticsClient, nameof(diagnosticsClient));

            this.diagnosticsClient = diagnosticsClient;
        }

        public SilentRunnerException GetException(Exception innerException)
        {
            string exceptionMessage;

            // Aggregates are flattened at any depth; any other exception contributes just its own
            // Message.
            if (innerException is AggregateException ex)
            {
                var innerExceptions = GetExceptionMessages(ex);
                exceptionMessage = string.Join(Environment.NewLine, innerExceptions);
            }
            else
            {
                exceptionMessage = innerException.Message;
            }

            // A wrapped exception always gets ExitCode.Error, since there is no way to tell
            // which failure it stands for.
            return new SilentRunnerException(exceptionMessage, 
                innerException, 
                ExitCode.Error);
        }

        public SilentRunnerException GetException(string message, ExitCode exitCode)
        {
            return new SilentRunnerException(message, exitCode);
        }

        public SilentRunnerException GetException<T>(Func<T, bool> predicate, ExitCode exitCode) 
            where T : ICustomerIssue
        {
            Require.NotNull(predicate, nameof(predicate));

            // ToArray runs the diagnostics query once, so the two Any checks below do not repeat
            // it.
            string[] issuesMessages = GetIssuesMessages(predicate).ToArray();
            string issues = issuesMessages.Any() ? string.Join(Environment.NewLine, issuesMessages) : string.Empty;
            // When no issue matches, the message is just the header and the code falls back to
            // ExitCode.Error, so the caller's exit code is only used when there is something to
            // back it up.
            ExitCode code = issuesMessages.Any() ? exitCode : ExitCode.Error;
            var message = $"Preflight checks failed.{Environment.NewLine}{issues}";
            return new SilentRunnerException(message, code);
        }

        /// <summary>
        /// Keeps issues of type T that pass the predicate and renders each as its name, its
        /// description when not empty, and a trailing blank line, so the joined issues are
        /// separated by empty lines.
        /// </summary>
        private IEnumerable<string> GetIssuesMessages<T>(Func<T, bool> predicate) where T : ICustomerIssue
        {
            return diagnosticsClient
                .GetAllCustomerIssues(diagnosticsClient.GetPreviousInstallChainModel())
                .Where(item => item is T)
                .Cast<T>()
                .Where(predicate)
                .Select(issue =>
                {
                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine(issue.Name);

                    if (!string.IsNullOrEmpty(issue.Description))
                    {
                        builder.AppendLine(issue.Description);
                    }

                    builder.AppendLine();

                    return builder.ToString();
                });
        }

        /// <summary>
        /// Recurses depth first through nested aggregates, and null yields nothing. Example: an
        /// aggregate of A("x") and another aggregate holding B("y") gives "x", then "y".
        /// </summary>
        private IEnumerable<string> GetExceptionMessages(Exception ex)
        {
            if (ex == null)
            {
                return Enumerable.Empty<string>();
            }

            if (ex is AggregateException aggregateException)
            {
                return aggregateException.InnerExceptions.SelectMany(GetExceptionMessages);
            }

            return new[] {ex.Message};
        }
    }
}
