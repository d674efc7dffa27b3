using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.WindowsServices;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    public interface IUninstallationExceptionsProvider
    {
        IEnumerable<string> GetPathsToIgnore(string rootPath, bool legacyOrion);

        IEnumerable<KnownRegistryPath> GetRegistryKeysToIgnore(bool legacyOrion);
    }
}
