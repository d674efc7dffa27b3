using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    public interface IUninstallChainItemsProvider
    {
        IEnumerable<InstallChainItem> GetUninstallChainItems(bool legacyOrion);

        void InvalidateCache(bool legacyOrion);
    }
}
