/*
 * Decides whether to show the cancellation survey and records in the registry that it has been
 * shown. The survey is shown when options force it, or when the stored flag is anything other than
 * "1". Displaying it publishes a show request and then writes "1".
 */
using System;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.Hubs;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.Installer.Workflows
{
    public class CancellationSurveyManager : ICancellationSurveyManager
    {
        private const string SurveyDone = "1";
        private const string SurveyNotDone = "0";

        private readonly IRegistryProvider registryProvider;
        private readonly ICancellationSurveyReporter surveyReporter;
        private readonly IOptions options;
        private readonly ILogger log;

        public CancellationSurveyManager(
            IRegistryProvider registryProvider,
            ICancellationSurveyReporter surveyReporter,
            IOptions options,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(surveyReporter, nameof(surveyReporter));
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.registryProvider = registryProvider;
            this.surveyReporter = surveyReporter;
            this.options = options;
            log = loggerFactory.Create(this);
        }

        /// <summary>
        /// A missing value, a blank value and "0" all return true; only an exact "1" suppresses the
        /// survey.
        /// </summary>
        public bool ShouldDisplayCancellationSurvey()
        {
            if (options.ForceCancellationSurvey)
            {
                return true;
            }

            if (!registryProvider.TryGetValueAsString(RegistryKeys.OipImprovementRegPath, "cancellationSurvey", out string surveyAlreadyDone))
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(surveyAlreadyDone))
            {
                return true;
            }

            return surveyAlreadyDone != SurveyDone;
        }

        public void DisplayCancellationSurvey()
        {
            surveyReporter.PublishShowCancellationSurvey();
            // The flag is stored after publishing, so the survey counts as done once the show
            // request has been sent.
            TryStoreSurveyAlreadyDoneInRegistry(true);
        }

        private void TryStoreSurveyAlreadyDoneInRegistry(bool surveyDone)
        {
            try
            {
                registryProvider.SetValue(@"ValteMex\Orion\Improvement", "cancellationSurvey", surveyDone ? SurveyDone : SurveyNotDone, Microsoft.Win32.RegistryValueKind.String);
            }
            catch (Exception e)
            {
                // A registry write failure is logged and does not reach the caller. In that case
                // the flag stays unset, and a later check offers the survey again.
                log.Error($"Cannot store Cancellation Survey done flag in regisrty", e);
            }
        }
    }
}
