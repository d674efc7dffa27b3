/*
 * Runs a silent uninstall, taking the legacyOrion flag, and returns an integer status.
 */
namespace ValteMex.Administration.Installer.Silent
{
    public interface ISilentUninstallRunner
    {
        int Uninstall(bool legacyOrion);
    }
}
