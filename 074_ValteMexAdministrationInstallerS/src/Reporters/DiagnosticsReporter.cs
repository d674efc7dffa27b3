/*
 * Reports preflight diagnostics progress to both the console and a logger created for this type,
 * skipping intermediate updates unless they carry customer issues. When there are issues, they
 * replace the progress message and are listed one per line with a severity label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.Installer.Silent.Reporters
{
    public class DiagnosticsReporter : IDiagnosticsReporter
    {
        private readonly ILogger logger;

        public DiagnosticsReporter(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.logger = loggerFactory(GetType());
        }

        public void PublishPreflightProgress(DiagnosticsProgress progress)
        {
            if (progress == null)
            {
                return;
            }

            bool hasIssues = progress.CustomerIssues != null && progress.CustomerIssues.Length > 0;

            // Only the start (0%), completion (100% within float epsilon) or any update with
            // issues is reported. Example: 45% with no issues prints nothing, while 45% with one
            // issue prints that issue.
            if (progress.Percent == 0
                || Math.Abs(progress.Percent - 100) < float.Epsilon
                || hasIssues)
            {
                Report(GetProgressInfo(progress));
            }
        }

        public void ClearPreflightCheckResults()
        {
        }

        private void Report(string message)
        {
            Console.WriteLine(message);
            this.logger.Info(message);
        }

        private static string GetProgressInfo(DiagnosticsProgress progress)
        {
            bool hasIssues = progress.CustomerIssues != null && progress.CustomerIssues.Length > 0;

            return hasIssues
                ? GetIssuesInformation(progress.CustomerIssues)
                : progress.Message;
        }

        private static string GetIssuesInformation(IEnumerable<ICustomerIssue> issues)
        {
            return string.Join(Environment.NewLine, 
                issues.Select(i => $"({GetIssueType(i)}) Name: {i.Name}, Description: {i.Description}"));
        }

        /// <summary>
        /// A known upgrade issue is labelled Error even if it is also a possible one; otherwise it
        /// is Warning or Info.
        /// </summary>
        private static string GetIssueType(ICustomerIssue issue)
        {
            if (issue.IsKnownUpgradeIssue)
            {
                return "Error";
            }

            return issue.IsPossibleUpgradeIssue ? "Warning" : "Info";
        }
    }
}
