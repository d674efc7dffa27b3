/*
 * Decides whether an MSI package should be installed. It reads the package's upgrade code, looks
 * up the product already installed under that code, and compares product version and then package
 * code. A catalog upgrade code equal to alwaysInstallUpgradeCode replaces the package's own code
 * for that lookup. It also reports whether an upgrade code has installed product codes to remove.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    using ILogger = Contract.Logger.ILogger;

    public class MsiInstallCondition : IMsiInstallCondition
    {
        private readonly IMsiInfoReader msiReader;
        private readonly IMsiPropertyExtractor msiPropertyExtractor;
        private readonly ILogger log;
        private readonly string alwaysInstallUpgradeCode = "ffffffff-ffff-ffff-ffff-ffffffffffff";

        public MsiInstallCondition(
            IMsiInfoReader msiReader,
            IMsiPropertyExtractor msiPropertyExtractor,
            Func<Type, ILogger> loggerFactory
            )
        {
            Require.NotNull(msiReader, nameof(msiReader));
            Require.NotNull(msiPropertyExtractor, nameof(msiPropertyExtractor));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.msiReader = msiReader;
            this.msiPropertyExtractor = msiPropertyExtractor;
            this.log = loggerFactory.Invoke(GetType());
        }

        public bool CanBeInstalled(string msiInstallerPath, string msiUpgradeCodeFromCatalog)
        {
            var msiInfo = this.msiReader.GetMsiInfo(msiInstallerPath);

            if (msiInfo == null)
                return false; // No need to proceed in case the installer is corrupted or doesn't exist

            var upgradeCode = msiInfo.UpgradeCode;

            // The comparison ignores case, so an upper-case form of alwaysInstallUpgradeCode also
            // triggers the override. Any other catalog code is ignored, and the package's own code
            // is used.
            if (!string.IsNullOrEmpty(msiUpgradeCodeFromCatalog) && string.Equals(msiUpgradeCodeFromCatalog, alwaysInstallUpgradeCode, StringComparison.InvariantCultureIgnoreCase))
            {
                upgradeCode = msiUpgradeCodeFromCatalog;
                this.log.Info($"Msi {msiInstallerPath} has upgrade code {msiUpgradeCodeFromCatalog} in catalog. This means that we have overriden the upgrade code to be installed always");
            }

            // add {} if they're missing
            var trimmedUpgradeCode = upgradeCode.TrimStart('{').TrimEnd('}');
            // Trimming first avoids doubled braces: ABC and {ABC} both become {ABC}.
            var correctUpgradeCode = $"{{{trimmedUpgradeCode}}}";

            var alreadyInstalledInfo = this.msiReader.GetInstalledProductInfo(correctUpgradeCode);

            return this.CanBeInstalledOn(msiInfo, alreadyInstalledInfo);
        }

        public bool CanBeUnInstalled(string upgradeCode, out IEnumerable<Guid> productCodes)
        {
            Require.NotEmpty(upgradeCode, nameof(upgradeCode));

            // Braces are stripped before parsing, and new Guid throws a FormatException if what
            // remains is not a GUID. The result is true only when at least one product code comes
            // back.
            productCodes = this.msiPropertyExtractor.GetProductCodes(new Guid(upgradeCode.TrimStart('{').TrimEnd('}')));
            return !productCodes.IsNullOrEmpty();
        }

        protected bool CanBeInstalledOn(MsiDatabaseInfo msiInfo, MsiDatabaseInfo alreadyInstalledInfo)
        {
            // No installed product means install. Otherwise the higher version decides: 2.0 over
            // an installed 1.5 gives true, and 1.5 over 2.0 gives false. With equal versions, the
            // package installs only when the package codes differ, so the identical package is
            // refused.
            if (alreadyInstalledInfo == null)
                return true;

            if (msiInfo.ProductVersion > alreadyInstalledInfo.ProductVersion)
                return true;
            if (msiInfo.ProductVersion < alreadyInstalledInfo.ProductVersion)
                return false;
            // Same msiversion - check also PackageCode
            return msiInfo.PackageCode != alreadyInstalledInfo.PackageCode;
        }
    }
}
