/*
 * Declares registry storage of the latest installer's path, product stage and version, written
 * from a path alone, with calls to invalidate it and to restore the previous info.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IInstallerVersionRegistryStore
    {
        string GetLatestInstallerPath();
        string GetLatestInstallerProductStage();
        /// <summary>
        /// Nullable, so callers must handle a null version.
        /// </summary>
        int? GetLatestInstallerVersion();
        void WriteLatestInstallerInfo(string installerPath);
        void InvalidateLatestInstallerInfo();
        void RestorePreviousInstallerInfo();
    }
}
