/*
 * Mutable state of one installer run: options, current configuration, culture, errors, workflow
 * and role, installed products and components, what to install or upgrade, and flags such as
 * reboot and pre-staging. Most members are settable, so any holder can change this shared state;
 * the role, the installed lists and a few flags are get-only.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;
using InstallationWorkflowType = ValteMex.Administration.Contract.ObjectModel.InstallationWorkflow;

namespace ValteMex.Administration.Contract.Installer.Session
{
    public interface IInstallationSession 
    {
        IOptions Options { get; set; }

        ICurrentOrionConfiguration CurrentOrionConfiguration { get; set; }
        System.Globalization.CultureInfo CurrentCultureInfo { get; set; }
        string ProductsLocale { get; set; }

        string SilentInstallFlag { get; }
        string NoConfigWizard { get; }

        Exception LastError { get; set; }
        ErrorReport LastErrorReport { get; set; }

        /// <summary>
        /// Typed as the InstallationWorkflow enum through the InstallationWorkflowType alias, which
        /// matches the property name.
        /// </summary>
        InstallationWorkflowType InstallationWorkflowType { get; set; }

        /// <summary>
        /// Get-only here; ChangeInstallationRole is the contract's way to change it.
        /// </summary>
        ServerRole InstallationRole { get; }
        bool IsBetaInstaller { get; }
        bool IsBundleInstalled { get; }
        bool IsRecoveryDataPresent { get; }

        IEnumerable<ProductModel> InstalledProducts { get; }
        IEnumerable<ProductModel> InstalledComponents { get; }
        IEnumerable<NamedProductVersion> ProductsToInstall { get; set; }
        IEnumerable<NamedProductVersion> ProductsToUpgrade { get; set; }
        IEnumerable<string> FeaturesToInstall { get; set; }

        bool RebootRequired { get; set; }

        bool GetPackagesFromInjectedMainAddressFailed { get; set; }

        bool IsNetFlowStorageRemoteUpgradeNeeded { get; set; }

        void ChangeInstallationRole(ServerRole newRole);
        /// <summary>
        /// Nullable, so null is a third state separate from true and false, and callers must handle
        /// it.
        /// </summary>
        bool? IsOfflinePreStaging { get; set; }
        string UamsToken { get; set; }
    }
}
