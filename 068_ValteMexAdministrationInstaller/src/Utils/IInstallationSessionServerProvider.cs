/*
 * Declares a parameterless lookup that returns the main poller as an installation session server.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IInstallationSessionServerProvider
    {
        InstallationSessionOrionServer GetMainPoller();
    }
}
