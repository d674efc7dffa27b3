/*
 * Answers yes/no questions about NTA upgrade scenarios by combining several sources. These are the
 * planned install chain, the products installed per the session, the products selected in the
 * configurator, the flow storage detector and a version read from the database. The public checks
 * only proceed when NTA is involved. Two of them first require NTA to be selected for update, and
 * then compare the installed NTA version with the highest NTA version in the chain. Versions are
 * compared with the revision forced to 0.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.Administration.SystemInfoCollector.Exceptions;

namespace ValteMex.Administration.Installer.Services
{
    public class NtaUpgradeVerification : INtaUpgradeVerification
    {
        private static readonly Version[] supportedManualUpgradeNtaVersions =
        {
            new Version(3, 11, 0, 0),
            new Version(4, 2, 0, 0),
            new Version(4, 2, 1, 0),
        };

        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly IInstallationSession installationSession;
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly INetFlowStorageDetector netFlowStorageDetector;
        private readonly ILogger logger;

        public NtaUpgradeVerification(Func<Type, ILogger> loggerFactory, IOrionDbDataProvider orionDbDataProvider, IInstallationSession installationSession, IInstallationConfigurator installationConfigurator, INetFlowStorageDetector netFlowStorageDetector)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));
            Require.NotNull(netFlowStorageDetector, nameof(netFlowStorageDetector));
            this.orionDbDataProvider = orionDbDataProvider;
            this.installationSession = installationSession;
            this.installationConfigurator = installationConfigurator;
            this.netFlowStorageDetector = netFlowStorageDetector;

            logger = loggerFactory(GetType());
        }

        public bool IsNtaOneStepManualUpgrade(InstallChainModel chain)
        {
            var manualSteps = GetManualSteps(chain);

            // Order matters: the Single lookups run only after the one manual step is known to be
            // NTA. IsInstalledNtaVersionUpgradeSupported throws unless exactly one NTA is
            // installed.
            return manualSteps.Length == 1 &&
                   IsNta(manualSteps.Single().ProductId) &&
                   IsInstalledNtaVersionUpgradeSupported() &&
                   IsManualNtaVersionIsTargetVersion(chain, manualSteps.First());
        }

        public bool IsNetFlowStorageRemoteUpdateNeeded(InstallChainModel chain)
        {
            if (!IsNtaForUpgrade())
            {
                return false;
            }

            // Highest NTA version in the chain is the upgrade target; an empty match gives null
            // and the method returns false.
            var fastbitNtaUpgradedTo = chain
                .InstallChain.Where(x => IsNta(x.ProductId))
                .OrderByDescending(x => x.ProductVersion)
                .FirstOrDefault();

            if (fastbitNtaUpgradedTo == null)
            {
                return false;
            }

            var targetVersion = new Version(4,4);
            var currentVersion = GetVersionWithoutRevision(fastbitNtaUpgradedTo.ProductVersion);
            if (currentVersion < targetVersion)
            {
                logger.Debug("Upgrade scenario between NTA versions both using FastBit.");
                if (netFlowStorageDetector.IsFlowStorageInstalledRemotely())
                {
                    logger.Debug("NTA Flow Storage is installed on a remote machine.");
                    var installedRemote = GetRemoteFastBitVersionFromDb();
                    logger.Debug($"Remote NTA Flow Storage version: {installedRemote}'.");
                    
                    //upgrade to upgraded version quick fix
                    if(installedRemote != null && currentVersion == installedRemote)
                    {
                        logger.Info("Remote NTA Flow Storage is already upgraded to desired version. Upgrade can proceed without any warnings.");
                        return false;
                    }

                    logger.Debug("Upgrade between NTA versions both using FastBit in remote FastBit scenario. Remote FastBit needs to be upgraded manually.");
                    return true;
                }

                logger.Debug("NTA Flow Storage is installed locally. Upgrade can proceed without any warnings.");
                return false;
            }

            logger.Debug("Upgrade to NTA versions that is no longer using FastBit. Upgrade can proceed without any warnings.");
            return false;
        }

        public bool IsItUpgradeFromExactVersionToRequiredOrHigher(InstallChainModel chain, Version exactVersion, Version requiredVersion)
        {
            if(!IsNtaForUpgrade())
            {
                return false;
            }

            // installed NTA version
            var installedProduct = installationSession.InstalledProducts
                .FirstOrDefault(x => IsNta(x.Id));
            // No installed NTA means there is nothing to upgrade from.
            if(installedProduct == null)
            {
                return false;
            }

            var installedVersion = GetVersionWithoutRevision(installedProduct.Version);
            var exactCheckedVersion = GetVersionWithoutRevision(exactVersion);
            var minRequiredVersion = GetVersionWithoutRevision(requiredVersion);
            if(!installedVersion.Equals(exactCheckedVersion))
            {
                logger.Debug("Installed NTA version is not equal to required version." +
                    $"Installed NTA: {installedVersion}, " +
                    $"Required NTA: {exactCheckedVersion}. Skip preflight check.");
                return false;
            }

            // Sorted on the raw version and only then stripped. FirstOrDefault on Version yields
            // null when the chain has no NTA.
            var fastbitNtaUpgradedTo = chain
                .InstallChain.Where(x => IsNta(x.ProductId))
                .OrderByDescending(x => x.ProductVersion)
                .Select(v => GetVersionWithoutRevision(v.ProductVersion))
                .FirstOrDefault();

            if(fastbitNtaUpgradedTo == null)
            {
                logger.Debug($"NTA was not found in install chain. Skipping preflight check.");
                return false;
            }

            if(fastbitNtaUpgradedTo < minRequiredVersion)
            {
                logger.Debug("Target NTA version is not equal to required version." +
                    $"Target NTA: {fastbitNtaUpgradedTo}, " +
                    $"Required NTA: {minRequiredVersion}. Skip preflight check.");
                return false;
            }

            return true;
        }

        public static bool IsNta(string productId)
        {
            // productId must not be null, because Equals is called on it.
            return productId.Equals("NTA", StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsNtaForUpgrade()
        {
            // True when some selected product is NTA and is marked as an update rather than a
            // fresh install.
            return installationConfigurator.SelectedProducts
                       .Any(x => IsNta(x.ProductId) && x.ProductToUpdate);
        }

        private Version GetRemoteFastBitVersionFromDb()
        {
            try
            {
                // Only OrionDbDataException and SqlException become null; any other failure,
                // including an unparsable version string, propagates to the caller.
                return Version.Parse(orionDbDataProvider.GetNtaFlowStorageVersion()).EnsureTrailingZeros();
            }
            catch (Exception ex) when (ex is OrionDbDataException || ex is SqlException)
            {
                return null;
            }
        }

        private bool IsInstalledNtaVersionUpgradeSupported()
        {
            var product = installationSession.InstalledProducts.Single(x => IsNta(x.Id));
            return supportedManualUpgradeNtaVersions.Contains(product.Version);
        }

        private bool IsManualNtaVersionIsTargetVersion(InstallChainModel chain, InstallChainItem manualStep)
        {
            // First cannot fail here, because the caller has already confirmed the manual step
            // itself is an NTA item from this chain.
            var targetedNta = chain.InstallChain
                .Where(x => IsNta(x.ProductId))
                .OrderByDescending(x => x.ProductVersion)
                .First();

            return targetedNta.ProductVersion.Equals(manualStep.ProductVersion);
        }

        private static InstallChainItem[] GetManualSteps(InstallChainModel chain)
        {
            // Manual steps are upgrade items for which no automatic update is available.
            return chain.InstallChain
                .Where(item => !item.IsAutomaticUpdateAvailable && item.IsForUpgrade)
                .ToArray();
        }

        private Version GetVersionWithoutRevision(Version version)
        {
            version = version.EnsureTrailingZeros();
            return new Version(version.Major, version.Minor, version.Build, 0);
        }
    }
}
