/*
 * Produces an installation blocker in two ordered checks. First it asks the compatibility
 * framework whether the installed modules can run with the shipped Core version. Only if they can
 * does it check whether the installed Core version, read from the registry, meets the minimum
 * upgradeable version. The compatibility result is recomputed on each read, while the current Core
 * version is computed once and cached.
 */
using System;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using ValteMex.Compatibility.Framework;

namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    class UpgradeAvailabilityDetector : IDetector
    {
        /// <summary>
        /// Lowest installed Core version from which an upgrade is allowed.
        /// </summary>
        private readonly Version coreMinVersion = new Version("2014.1");
        /// <summary>
        /// Core version this installer ships; it is passed to the compatibility check.
        /// </summary>
        private readonly string shippedCoreVersion = "2017.1";
        /// <summary>
        /// A non-trivial DisplayName under either uninstall key marks a legacy install; the Core
        /// key's Version value gives the installed Core version.
        /// </summary>
        private const string Orion7Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Orion Network Performance Monitor";
        private const string Orion80XKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\ValteMex Orion Version 8";
        private const string OrionCoreKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex\Orion\Core";

        /// <summary>
        /// Filled on the first read of CurrentCoreVersion. A null result is not cached, so it is
        /// recomputed on later reads.
        /// </summary>
        private Version _cachedCurrentCoreVersion;
        private readonly Version _minimumCoreVersionOverride;

        public WarningOrBlockerInfo Detect(Engine engine)
        {
            // Each access to CompatibilityResult calls CanInstall again, so building this message
            // queries the compatibility center several times.
            if (!AreInstalledModulesCompatibleWitShippedCore)
            {
                string message = $"{TextContent.UpgradeIsNotPossibleMessage}{Environment.NewLine}{Environment.NewLine}";
                message += string.Format(TextContent.UpgradeIsNotPossibleSupportMessage, "Orion", Environment.NewLine);
                // All messages are joined one per line when any exist; otherwise the single
                // Message is used.
                string installedMessage = CompatibilityResult.Messages != null && CompatibilityResult.Messages.Count > 0
                    ? string.Join(Environment.NewLine, CompatibilityResult.Messages)
                    : CompatibilityResult.Message.ToString();
                // Only "requires a higher version" messages with at least two product parameters
                // are treated as blockers.
                var blockerItems = CompatibilityResult.Messages
                    .Where(item => item.Code == MessageCodes.ProductRequiresHigherVersionOfAnotherProduct && item.Parameters.Count > 1)
                    .ToList();
                // When such items exist, their formatted lines replace the generic message text
                // entirely.
                if (blockerItems.Any())
                {
                    installedMessage = string.Empty;
                }

                foreach (Compatibility.Framework.Message blockerView in blockerItems)
                {
                    // A newline is added before every entry after the first.
                    if (! string.IsNullOrEmpty(installedMessage)) { installedMessage += Environment.NewLine; }
                    // Parameters[0] is the requiring product and Parameters[1] the required one.
                    // Only Core requiring NPM uses the exact-version wording. Every other pair
                    // uses the "and higher" wording, for example Core 2017.1 needing SAM 6.4 and
                    // higher.
                    if (((Compatibility.Framework.ProductDescription)blockerView.Parameters[0]).Id.Equals("Core", StringComparison.OrdinalIgnoreCase)
                        && ((Compatibility.Framework.ProductDescription)blockerView.Parameters[1]).Id.Equals("NPM", StringComparison.OrdinalIgnoreCase))
                    {
                        installedMessage += string.Format(TextContent.ProductV1RequiresProductV2,
                            ((Compatibility.Framework.ProductDescription)blockerView.Parameters[0]).Id, ((Compatibility.Framework.ProductDescription)blockerView.Parameters[0]).Version, ((Compatibility.Framework.ProductDescription)blockerView.Parameters[1]).Id, ((Compatibility.Framework.ProductDescription)blockerView.Parameters[1]).Version);
                    }
                    else
                    {
                        installedMessage += string.Format(TextContent.ProductV1RequiresProductV2AndHigher,
                            ((Compatibility.Framework.ProductDescription)blockerView.Parameters[0]).Id, ((Compatibility.Framework.ProductDescription)blockerView.Parameters[0]).Version, ((Compatibility.Framework.ProductDescription)blockerView.Parameters[1]).Id, ((Compatibility.Framework.ProductDescription)blockerView.Parameters[1]).Version);
                    }
                }
                // The module details end up after the generic and support text.
                message += $"{installedMessage}{Environment.NewLine}";

                var warningAndBlockerItemViewModel = new WarningOrBlockerInfo
                {
                    InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker,
                    Title = TextContent.InstallationFailureTitle,
                    Message = message
                };
                return warningAndBlockerItemViewModel;
            }

            // Reached only when the modules are compatible; a null return means no blocker.
            if (CanUpgradeFromPreviousVersion)
                return null;

            {
                string message = $"{TextContent.UpgradeIsNotPossibleMessage}{Environment.NewLine}{Environment.NewLine}";
                // The message lists the installed version and the required minimum so the user
                // sees the gap.
                message += string.Format(TextContent.UpgradeIsNotPossibleCurrentVersion, CurrentCoreVersion, Environment.NewLine);
                message += string.Format(TextContent.UpgradeIsNotPossibleMinimumVersion, MinimumAllowedCoreVersion, Environment.NewLine);
                message += string.Format(TextContent.UpgradeIsNotPossibleSupportMessage, "Orion", Environment.NewLine);

                var warningAndBlockerItemViewModel = new WarningOrBlockerInfo
                {
                    InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker,
                    Title = TextContent.InstallationFailureTitle,
                    Message = message
                };
                return warningAndBlockerItemViewModel;
            }
        }

        /// <summary>
        /// A new CompatibilityCenter is created per read, and it describes the shipped Core as a
        /// main poller.
        /// </summary>
        protected CanInstallResult CompatibilityResult
        {
            get
            {
                var compatibilityCenter = new CompatibilityCenter();
                var product = new OrionProductDescription("Core", new ProductVersion(shippedCoreVersion), ProductFamily.Orion,
                    ServerRole.MainPoller);

                return compatibilityCenter.CanInstall(product);
            }
        }

        public bool AreInstalledModulesCompatibleWitShippedCore
        {
            get
            {
                return CompatibilityResult.Successful;
            }
        }

        public bool CanUpgradeFromPreviousVersion
        {
            get
            {
                // When no Core is detected, this is a fresh install and is always allowed.
                if (!IsCoreUpgrade)
                    return true;

                // For example, an installed 2016.2 is at least 2014.1, so the upgrade is allowed;
                // a legacy 7.0 is not.
                return CurrentCoreVersion >= MinimumAllowedCoreVersion;
            }
        }

        public bool IsCoreUpgrade
        {
            get
            {
                return CurrentCoreVersion != null;
            }
        }

        public Version CurrentCoreVersion
        {
            get
            {
                if (this._cachedCurrentCoreVersion == null)
                {
                    this._cachedCurrentCoreVersion = CalculateCurrentCoreVersion();
                }

                return this._cachedCurrentCoreVersion;
            }
        }

        public Version MinimumAllowedCoreVersion
        {
            get
            {
                // A null override counts as 0.0, so coreMinVersion wins unless the override is
                // higher.
                var minimumOverride = (_minimumCoreVersionOverride ?? new Version(0, 0));

                return coreMinVersion < minimumOverride ? minimumOverride : coreMinVersion;
            }
        }

        /// <summary>
        /// Registry.GetValue returns null when a key is missing and the supplied default when a
        /// value is missing; both cases are handled below.
        /// </summary>
        public static Version CalculateCurrentCoreVersion()
        {
            var orionVersion = (string)Registry.GetValue(Orion7Key, "DisplayName", string.Empty);
            var orion80XVersion = (string)Registry.GetValue(Orion80XKey, "DisplayName", string.Empty);
            var coreVersion = (string)Registry.GetValue(OrionCoreKey, "Version", string.Empty);

            // The legacy keys are checked first, Orion 7 before Orion 8, so their presence wins
            // over any Core Version value.
            if (orionVersion != null && orionVersion.Length > 2)
                return new Version("7.0");

            if (orion80XVersion != null && orion80XVersion.Length > 2)
                return new Version("8.0");

            // No legacy install and no Core version means nothing is installed, and null is
            // returned.
            if (String.IsNullOrEmpty(coreVersion))
                return null;

            // A Version value that System.Version cannot parse makes this method throw.
            return new Version(coreVersion);
        }
    }
}
