/*
 * Checks whether a newer build of the diagnostics tool is available by running an UpdateChecker
 * obtained from a factory. The public constructor supplies a factory that creates a default
 * checker, while the internal one accepts any factory and rejects null. The test maps the outcome
 * to three results: Success when up to date, a Warning with download details when an update
 * exists, and an Information result when the check throws.
 */
using System;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Core.AutoUpdate;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.SelfCheck
{
    [DiagnosticSuite(typeof(Resources), "AD_SelfCheck_SuiteName")]
    public class SelfCheckSuite : DiagnosticSuite
    {
        private const int FailedUpdateCheckKbNumber = 6566;

        private readonly Func<UpdateChecker> createUpdater;

        internal SelfCheckSuite(Func<UpdateChecker> createUpdater)
        {
            if (createUpdater == null)
            {
                throw new ArgumentNullException("createUpdater");
            }
            this.createUpdater = createUpdater;
        }

        public SelfCheckSuite() : this(() => new UpdateChecker())
        {
        }

        [Diagnostic(typeof(Resources), "AD_SelfCheck_AutoUpdate_TestName", EstimatedDuration = 3000, Timeout = 30000,ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OnDemandLocal | ExecutionContext.SuiteExecutionScenarioOptions.OnDemandClientScanForIssues, KnowledgeBaseId = "6566")]
        public IDiagnosticResult AutoUpdateTest()
        {
            // The factory runs outside the try, so an exception it throws is not turned into a
            // CheckFailed result. The checker itself is needed inside the catch to report its feed
            // URL.
            var updateChecker = createUpdater();
            
            try
            {
                UpdateCheckResult updateCheckResult = updateChecker.Execute();
                if (!updateCheckResult.IsUpdateAvailable)
                {
                    return Success(Resources.AD_SelfCheck_AutoUpdate_UpToDateExplanation);
                }

                return UpdateAvailable(updateCheckResult);
            }
            catch (Exception ex)
            {
                return CheckFailed(ex, updateChecker);
            }
        }

        /// <summary>
        /// A failed lookup is reported with Information status and AlwaysDisplayInDiagnosticsReport
        /// set to false. The exception message goes into the explanation and the update feed URL
        /// into the resolution.
        /// </summary>
        private static DiagnosticResult CheckFailed(Exception ex, UpdateChecker updateChecker)
        {
            string resolution = string.Format(Resources.AD_SelfCheck_AutoUpdate_FailedResolution, updateChecker.UpdateFeedUrl);

            var errorResult = new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Information,
                Explanation = string.Format(Resources.AD_SelfCheck_AutoUpdate_FailedExplanation, ex.Message),
                Resolution = resolution,
                AlwaysDisplayInDiagnosticsReport = false,
                KnowledgeBaseArticleNumber = FailedUpdateCheckKbNumber
            };

            return errorResult;
        }

        private DiagnosticResult UpdateAvailable(UpdateCheckResult updateResult)
        {
            string explanation = string.Format(Resources.AD_SelfCheck_AutoUpdate_UpdateAvailableExplanation, updateResult.DownloadUrl);
            
            // Release notes are appended on a new line only when they contain non-whitespace text.
            if (!string.IsNullOrWhiteSpace(updateResult.ReleaseNotes))
            {
                explanation += System.Environment.NewLine + updateResult.ReleaseNotes;
            }

            var okResult = Warning(explanation);
            okResult.Resolution = Resources.AD_SelfCheck_AutoUpdate_UpdateAvailableResolution;
            okResult.AlwaysDisplayInDiagnosticsReport = true;
            return okResult;
        }

    }
}
