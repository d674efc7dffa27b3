/*
 * Contract that supplies the current installer session object.
 */
using ValteMex.Administration.Contract.Installer.Session;

namespace ValteMex.Administration.Common
{
    public interface ISessionStore
    {
        IInstallationSession GetInstallerSession();
    }
}
