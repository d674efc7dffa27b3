/*
 * Contract with the same Filter shape as the chain filters: chain items in, chain items out.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallerConditionEvaluator
    {
        IEnumerable<InstallChainItem> Filter(IEnumerable<InstallChainItem> installChain);
    }
}
