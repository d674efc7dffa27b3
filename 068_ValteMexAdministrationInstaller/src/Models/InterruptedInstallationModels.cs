/*
 * Plain data holders with settable properties and no behavior: a product's identity and versions,
 * the path, header title part and preflight confirmations that SavePreflightReport takes, and a
 * yes-or-no choice about starting recovery.
 */
using ValteMex.Administration.ActiveDiagnosticsManager;

namespace ValteMex.Administration.Installer.Models
{
    public class MinimalProduct
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public System.Version Version { get; set; }
        public string DisplayVersion { get; set; }
    }

    public class ReportProperties
    {
        public string Path { get; set; }
        public string HeaderTitlePart { get; set; }
        public PreflightCheckConfirmation[] confirmations { get; set; }
    }

    public class RecoveryUserChoice
    {
        public bool StartRecovery { get; set; }
    }
}
