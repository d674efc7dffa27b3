/*
 * Contract that answers whether the running installer is a beta build.
 */
namespace ValteMex.Administration.Common.Installer
{
    public interface IBetaInstallerDetector
    {
        bool IsBetaInstaller();
    }
}
