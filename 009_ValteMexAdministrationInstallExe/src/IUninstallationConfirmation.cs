using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using SystemInterface;

namespace ValteMex.Administration.InstallExecutor
{
    public interface IUninstallationConfirmation
    {
        void ExitIfUninstallNotConfirmed(IEnumerable<string> questions);
    }
}
