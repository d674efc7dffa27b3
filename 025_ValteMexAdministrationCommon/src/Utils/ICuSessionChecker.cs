/*
 * Declares a check for an active CU session and a getter for the current InstallationSession.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.Utils
{
    public interface ICuSessionChecker
    {
        bool IsCuSessionActive();

        InstallationSession GetCurrentInstallationSession();
    }
}
