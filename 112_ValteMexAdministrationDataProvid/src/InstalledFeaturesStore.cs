/*
 * Keeps the list of installed features in the registry so later installs and prerequisite checks
 * know what is already present. GetInstalledFeatures reads the multi-string value and may add OLM
 * when the current setup already lists it as a component. AddInstalledFeatures merges that list
 * with the session's features to install and writes the union back. Call AddInstalledFeatures
 * after a successful install, because it records every requested feature as installed.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Registry;
using static ValteMex.Administration.Utils.Registry.RegistryKeys;

namespace ValteMex.Administration.DataProviders
{
    public class InstalledFeaturesStore : IInstalledFeaturesStore
    {
        private readonly IInstallationSession session;
        private readonly IRegistryProvider registryProvider;
        private readonly ILogger log;
        private readonly ICurrentSetupInfo currentSetupInfo;

        public InstalledFeaturesStore(IInstallationSession installationSession, IRegistryProvider registryProvider, ILoggerFactory loggerFactory, ICurrentSetupInfo currentSetupInfo)
        {
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));

            session = installationSession;
            this.registryProvider = registryProvider;
            log = loggerFactory.Create(this);
            this.currentSetupInfo = currentSetupInfo;
        }

        /// <summary>
        /// Adds installed features to registryProvider after successful installation of features to make it
        /// available for future installations and validations (ie prereq validation: failing prereqs for feature
        /// that was not selected to install).
        /// </summary>
        public void AddInstalledFeatures()
        {
            // Union keeps the stored features first and drops exact, case-sensitive duplicates.
            // For example, stored {A, B} and requested {B, C} become A, B, C.
            IEnumerable<string> installedFeatures = GetInstalledFeatures().Union(session.FeaturesToInstall);
            // The log names only the newly requested features, not the merged list that is
            // written.
            log.Info("Adding installed features to registryProvider: " + string.Join(", ", session.FeaturesToInstall));
            // Because the merged list comes from GetInstalledFeatures, an OLM entry added there is
            // persisted here.
            registryProvider.SetValue(@"ValteMex\Installer", "InstalledFeatures", installedFeatures.ToArrayIfNeeded(), RegistryValueKind.MultiString);
            log.Info("Features successfully added to registryProvider");
        }

        /// <summary>
        /// Reads from registryProvider features that has been installed already and returns them as string array.
        /// </summary>
        /// <returns>list of installed features as string array</returns>
        public IEnumerable<string> GetInstalledFeatures()
        {
            // A missing key or value is not an error; it yields an empty list below.
            if (registryProvider.TryGetValueAsMultiString(InstallerRegPath, "InstalledFeatures", out string[] installedFeatures, true, RegistryHive.LocalMachine, RegistryView.Default))
            {
                log.Info("Installed features read from registryProvider: [" + string.Join(", ", installedFeatures) + "]");
            }
            else
            {
                log.Info("Installed features registryProvider key or value not found");
                installedFeatures = new string[0];
            }

            // The check is a case-sensitive comparison with "OLM". OLM is appended only when the
            // registry list lacks it and a current setup component matches it through IsEqual.
            if (installedFeatures.All(f => f != "OLM") &&
                currentSetupInfo.Components.Any(c => c.IsEqual("OLM")))
            {
                // The appended entry affects only the returned array. The registry changes only
                // when AddInstalledFeatures writes it.
                installedFeatures = installedFeatures.Append("OLM").ToArray();
                log.Info("Adding OLM feature because it was already installed as component");
            }
            return installedFeatures;
        }
    }
}
