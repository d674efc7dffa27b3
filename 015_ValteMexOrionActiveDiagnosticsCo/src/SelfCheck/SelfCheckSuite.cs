/*
 * Checks whether a newer build of the diagnostics tool is available by running an UpdateChecker
 * made by a factory. The public constructor supplies a factory that makes a new UpdateChecker, and
 * the internal one lets a different factory be injected. No update gives Success; an available
 * update gives a Warning with the download link and any release notes, set to always show in the
 * report. Any exception while checking becomes a Warning with the update feed address that is not
 * forced into the report.
 */
using System;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine.AutoUpdate;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Core.SelfCheck
{
    [DiagnosticSuite(typeof (Resources), "AD_SelfCheck_SuiteName")]
    public class SelfCheckSuite : DiagnosticSuite
    {
        /// <summary>
        /// Called once per AutoUpdateTest run, so each run gets its own checker.
        /// </summary>
        private readonly Func<UpdateChecker> createUpdater;
        private const int FailedUpdateCheckKbNumber = 6566;

        public SelfCheckSuite()
            :this(() => new UpdateChecker())
        {
        }

        internal SelfCheckSuite(Func<UpdateChecker> createUpdater)
        {
            // Rejecting null here makes a bad factory fail when the suite is built rather than
            // later when the test runs.
            if (createUpdater == null)
            {
                throw new ArgumentNullException(nameof(createUpdater));
            }

            this.createUpdater = createUpdater;
        }

        [Diagnostic(typeof (Resources), "AD_SelfCheck_AutoUpdate_TestName", EstimatedDuration = 3000, Timeout = 30000,
            ExecutionOptions = SuiteExecutionScenarioOptions.ValteMex, KnowledgeBaseId = "6566")]
        public IDiagnosticResult AutoUpdateTest()
        {
            // The checker is created outside the try, so an exception from the factory itself is
            // not turned into a CheckFailed warning, and the catch block can still read
            // UpdateFeedUrl from this instance.
            var updateChecker = createUpdater();
            try
            {
                var updateResult = updateChecker.Execute();
                if (!updateResult.IsUpdateAvailable)
                {
                    return Success(Resources.AD_SelfCheck_AutoUpdate_UpToDateExplanation);
                }

                return UpdateAvailable(updateResult);
            }
            catch (Exception ex)
            {
                // Any exception from Execute or from building the update result becomes a Warning,
                // not a Failure, so a failed update check never marks the suite as failed.
                return CheckFailed(ex, updateChecker);
            }
        }

        private static DiagnosticResult CheckFailed(Exception ex, UpdateChecker updateChecker)
        {
            var resolution = string.Format(Resources.AD_SelfCheck_AutoUpdate_FailedResolution, updateChecker.UpdateFeedUrl);

            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                Explanation = string.Format(Resources.AD_SelfCheck_AutoUpdate_FailedExplanation, ex.Message),
                Resolution = resolution,
                AlwaysDisplayInDiagnosticsReport = false,
                KnowledgeBaseArticleNumber = FailedUpdateCheckKbNumber
            };
        }

        private DiagnosticResult UpdateAvailable(UpdateCheckResult updateResult)
        {
            var explanation = string.Format(Resources.AD_SelfCheck_AutoUpdate_UpdateAvailableExplanation, updateResult.DownloadUrl);
            // Release notes that are null, empty or only whitespace are left out, so no trailing
            // blank line is added.
            if (!string.IsNullOrWhiteSpace(updateResult.ReleaseNotes))
            {
                explanation += Environment.NewLine + updateResult.ReleaseNotes;
            }

            var result = Warning(explanation);
            result.Resolution = Resources.AD_SelfCheck_AutoUpdate_UpdateAvailableResolution;
            // This is set to true here, while the failed-check result sets it to false.
            result.AlwaysDisplayInDiagnosticsReport = true;
            return result;
        }
    }
}
