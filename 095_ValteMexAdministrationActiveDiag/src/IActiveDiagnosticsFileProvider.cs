using ValteMex.Administration.Common.ObjectModel;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    /// <summary>
    ///     Provides available methods getting a Active Diagnostics installer.
    /// </summary>
    public interface IActiveDiagnosticsFileProvider
    {
        /// <summary>
        /// Path of the diagnostics installer shipped inside this installer.
        /// </summary>
        string GetActiveEmbeddedDiagsInstallerPath();
        /// <summary>
        /// Downloads the engine for the given chain and returns its local path.
        /// </summary>
        string DownloadDiagnosticsEngine(InstallChainModel installChainModel);
    }
}
