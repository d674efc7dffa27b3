using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.ReleaseManagement.Model;
using System;
using System.IO;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor
{
    public interface IAgentUninstallItemProvider
    {
        InstallChainItem GetAgentUninstallItem();
    }
}
