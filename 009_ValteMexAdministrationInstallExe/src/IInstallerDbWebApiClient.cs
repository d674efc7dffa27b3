using Newtonsoft.Json;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Utils.Registry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.Win32;

namespace ValteMex.Administration.InstallExecutor
{
    public interface IInstallerDbWebApiClient
    {
        void UpdateInstallationStatus();
    }
}
