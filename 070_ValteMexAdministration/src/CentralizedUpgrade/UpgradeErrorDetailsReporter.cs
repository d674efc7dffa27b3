/*
 * Turns a preflight-check failure into a customer issue and reports it as an installation session
 * event. It builds one translated CustomerIssue and wraps it in a DiagnosticsProgress marked
 * Succeeded at 100 percent. That progress goes into an event holding the server name, a Progress
 * built from it and the same progress as JSON, and the event is handed to the status report
 * service.
 */
using System;
using Newtonsoft.Json;
using ValteMex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class UpgradeErrorDetailsReporter : IUpgradeErrorDetailsReporter
    {
        private readonly IPreflightCheckStatusReportService preflightCheckStatusReportService;
        private readonly ITranslator translator;

        public UpgradeErrorDetailsReporter(
            IPreflightCheckStatusReportService preflightCheckStatusReportService,
            ITranslator translator)
        {
            Require.NotNull(preflightCheckStatusReportService, nameof(preflightCheckStatusReportService));
            Require.NotNull(translator, nameof(translator));

            this.preflightCheckStatusReportService = preflightCheckStatusReportService;
            this.translator = translator;
        }

        public void ReportFailedPreflightCheckStage(InstallationSessionOrionServer server, string errorName, string description)
        {
            // The resolution is passed as an empty string, so a reported failure carries a name
            // and description but no resolution text.
            DiagnosticsProgress diagnosticsProgress = GetDiagnosticsProgress(GetCustomerIssue(server.Name, errorName, description, ""));
            InstallationSessionEvent eventData = CreateInstallationSessionEvent(server, diagnosticsProgress);
            preflightCheckStatusReportService.Report(eventData);
        }

        private CustomerIssue GetCustomerIssue(string serverName, string customerIssueName, string description, string resolution)
        {
            // Name and description are translated with the server name as an argument. The
            // resolution is stored untranslated, and FinishTime uses local rather than UTC time.
            return new CustomerIssue
            {
                Name = translator.Translate(customerIssueName, serverName),
                Description = translator.Translate(description, serverName),
                Resolution = resolution,
                IsKnownUpgradeIssue = true,
                FinishTime = DateTime.Now
            };
        }

        private static DiagnosticsProgress GetDiagnosticsProgress(ICustomerIssue customerIssue)
        {
            // The progress itself reads as complete and successful. The failure is carried only by
            // the single entry in CustomerIssues.
            DiagnosticsProgress diagnosticsProgress = new DiagnosticsProgress
            {
                Status = ProgressStatus.Succeeded,
                Percent = 100.0f,
                CustomerIssues = new[] {customerIssue}
            };
            return diagnosticsProgress;
        }

        private static InstallationSessionEvent CreateInstallationSessionEvent(InstallationSessionOrionServer server, DiagnosticsProgress progress)
        {
            return new InstallationSessionEvent
            {
                Hostname = server.Name,
                Progress = new Progress(progress),
                Content = JsonConvert.SerializeObject(progress)
            };
        }
    }
}
