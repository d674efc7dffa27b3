/*
 * String constants assigned to an issue's Severity; InternetError and
 * InternetErrorOfflinePrestaged tell the two no-internet variants apart, and Confirmation marks
 * the backup-confirmation issue.
 */
namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public static class IssueSeverity
    {
        public static readonly string Confirmation = "Confirmation";
        public static readonly string Configuration = "Configuration";
        public static readonly string BetaIssue = "BetaIssue";
        public static readonly string InternetError = "InternetError";
        public static readonly string InternetErrorOfflinePrestaged = "InternetErrorOfflinePrestaged";
        
        public static readonly string Expired = "Expired";
    }
}
