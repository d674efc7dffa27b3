using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor
{
    public interface ISetupInfoLogger
    {
        void Initialize();

        void Log();

        void WriteCurrentSetupToCsvFile();
    }
}
