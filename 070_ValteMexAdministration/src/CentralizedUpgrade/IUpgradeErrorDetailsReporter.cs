/*
 * Reports a server's failed preflight check stage with an error name and description.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface IUpgradeErrorDetailsReporter
    {
        void ReportFailedPreflightCheckStage(
            InstallationSessionOrionServer server, 
            string errorName,
            string description);
    }
}
