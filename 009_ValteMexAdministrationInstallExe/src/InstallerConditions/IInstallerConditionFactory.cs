using System;
using System.Collections.Generic;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Common;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public interface IInstallerConditionFactory
    {
        IInstallerCondition Create(ConditionBase model);
    }
}
