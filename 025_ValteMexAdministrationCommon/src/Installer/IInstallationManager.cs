using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    ///     Creates and downloads installation data
    /// </summary>
    public interface IInstallationManager
    {
        /// <summary>
        ///     Install collection of products
        /// </summary>
        Task StartInstallation(List<InstallChainItem> installChainElements, Action<Exception, ErrorReport> exceptionHandler, List<InstallChainItem> packagesToUninstall = null);

        /// <summary>
        /// Stops an installation that is already running.
        /// </summary>
        void AbortInstallation();

        /// <summary>
        /// Checks if defined processId is currently installing setup if so it is user responsibility to call Application.Exit()
        /// </summary>
        bool IsInstallationRunning(int processId);
    }
}
