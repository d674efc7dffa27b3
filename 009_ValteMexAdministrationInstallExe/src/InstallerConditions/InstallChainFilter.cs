/*
 * Passes an install chain through each sub-filter in array order, feeding each one the previous
 * one's output, and turns the final result into an array so the deferred filters run only once.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class InstallChainFilter : IInstallChainFilter
    {
        readonly IInstallChainSubFilter[] subFilters;

        public InstallChainFilter(IInstallChainSubFilter[] subFilters)
        {
            this.subFilters = subFilters;
        }

        public IEnumerable<InstallChainItem> Filter(IEnumerable<InstallChainItem> installChain)
        {
            // With an empty sub-filter array the seed passes through unchanged, so the chain comes
            // back whole as an array.
            return subFilters.Aggregate(installChain.AsEnumerable(), (chain, filter) => filter.Filter(chain)).ToArray();
        }
    }
}
