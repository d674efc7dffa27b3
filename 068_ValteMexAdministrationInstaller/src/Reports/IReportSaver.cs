/*
 * Contract that writes reports to a path: a preflight report with a header title part and
 * confirmations, an upgrade-path report, and an error report.
 */
#region

using ValteMex.Administration.ActiveDiagnosticsManager;

#endregion

namespace ValteMex.Administration.Installer.Reports
{
    public interface IReportSaver
    {
        void SavePreflightReport(
            string path,
            string reportHeaderTitlePart,
            PreflightCheckConfirmation[] confirmations);

        void SaveUpgradePathReport(string path);

        void SaveErrorReport(string path);
    }
}
