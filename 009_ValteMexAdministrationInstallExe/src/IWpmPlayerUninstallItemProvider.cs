using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor
{
    public interface IWpmPlayerUninstallItemProvider
    {
        IList<InstallChainItem> GetWpmPlayerUninstallItem();
    }
}
