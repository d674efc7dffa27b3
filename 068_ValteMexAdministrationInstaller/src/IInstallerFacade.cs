#region

using System;
using System.Threading.Tasks;

using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.WebApi.Models;

#endregion

namespace ValteMex.Administration.Installer
{
    /// <summary>
    /// Facade added to simplify callers actions. Mainly to wrap the work with installation session.
    /// </summary>
    public interface IInstallerFacade
    {
        IInstallationConfigurator InstallConfigurator { get; }
        IInstallationManager InstallationManager { get; }
        IInstallationSession Session { get; }
        /// <summary>
        /// Returns the initial installation settings.
        /// </summary>
        InstallationSettings GetInitialInstallationSettings();
        /// <summary>
        /// The centralized upgrade flag switches how products are selected.
        /// </summary>
        Task<InstallAndUpdateState> SelectProductAsync(CuSelectionStateRequest cuSelectionStateRequest, bool isCentralizedUpgrade);
        /// <summary>
        /// Rebuilds the install chain for the given features.
        /// </summary>
        void RecalculateChainWithFeatures(string[] features);
        InstalledProduct[] GetInstalledProducts();
        /// <summary>
        /// Sets the installation path under the hood.
        /// </summary>
        /// <param name="path">Path where the Orion platform should be installed. Otherwise returns <see cref="InstallPathValidatorResult"/> instance that describes
        /// the reason of the failure.</param>
        InstallPathValidatorResult SetInstallationPath(string path);

        /// <summary>
        /// Starts the preflight check.
        /// </summary>
        /// <returns>IObservable providing updates about diagnostic suites progress.</returns>
        IObservable<DiagnosticsProgress> StartPreflightCheck();

        /// <summary>
        /// Starts installation process.
        /// </summary>
        Task StartInstallation();

        /// <summary>
        /// Returns the last error in a form meant for the web API response.
        /// </summary>
        LastErrorResponse GetLastErrorResponse();
        /// <summary>
        /// Takes a CancellationToken so callers can abort the configuration.
        /// </summary>
        InstallAndUpdateState ConfigureMainServerInstallation(InstallAndUpdateStateParameters parameters, System.Threading.CancellationToken token);
        /// <summary>
        /// Configures installation for the scalability engine role.
        /// </summary>
        void ConfigureScalabilityEngineInstallation();
        void ConfigureScalabilityEngineProducts();
        /// <summary>
        /// Reports the server role being installed.
        /// </summary>
        void ReportInstallationType(ServerRole role);

        ApplicableUpdatesAndEvaluations GetApplicableUpdatesAndEvaluations();
    }
}
