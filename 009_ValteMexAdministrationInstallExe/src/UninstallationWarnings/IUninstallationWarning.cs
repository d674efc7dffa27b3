using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Exceptions;

namespace ValteMex.Administration.InstallExecutor.UninstallationWarnings
{
    public interface IUninstallationWarning
    {
        string GetMessage();
    }
}
