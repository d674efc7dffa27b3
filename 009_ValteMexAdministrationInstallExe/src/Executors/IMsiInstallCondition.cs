using System;
using System.Collections.Generic;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public interface IMsiInstallCondition
    {
        bool CanBeInstalled(string msiInstallerPath, string msiUpgradeCodeFromCatalog);

        bool CanBeUnInstalled(string upgradeCode, out IEnumerable<Guid> productCodes);
    }
}
