using System;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public interface IMspInstallCondition
    {
        bool CanBeInstalled(InstallChainItem installChainItem, string packageFileName);
    }
}
