using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public interface IMsiHasEmbededTransformQuery
    {
        bool HasEmbededTransform(string installerPath, string transformName);
    }
}
