/*
 * Contract with the same Filter signature as IInstallChainFilter: install chain items in, install
 * chain items out.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallChainSubFilter
    {
        IEnumerable<InstallChainItem> Filter(IEnumerable<InstallChainItem> installChain);
    }
}
