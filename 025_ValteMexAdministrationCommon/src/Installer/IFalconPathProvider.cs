/*
 * Contract for getting and setting the installer file path.
 */
namespace ValteMex.Administration.Common.Installer
{
    public interface IFalconPathProvider
    {
        string GetFalconInstallerFilePath();
        void SetFalconInstallerFilePath(string falconInstallerFilePath);
    }
}
