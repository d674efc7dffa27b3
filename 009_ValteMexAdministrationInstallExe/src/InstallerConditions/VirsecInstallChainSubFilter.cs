/*
 * Drops install chain items whose upper-cased installer name starts with VIRSEC. When the options
 * report Virsec as enabled, the chain passes through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class VirsecInstallChainSubFilter : IInstallChainSubFilter
    {
        private readonly IOptions options;
        private const string VirsecPrefix = "VIRSEC";

        public VirsecInstallChainSubFilter(IOptions options)
        {
            Require.NotNull(options, nameof(options));

            this.options = options;
        }

        public IEnumerable<InstallChainItem> Filter(IEnumerable<InstallChainItem> installChain)
        {
            if (options.IsVirsecEnabled)
            {
                // The same sequence instance is returned, not a filtered copy.
                return installChain;
            }

            // The culture-sensitive prefix check drops, for example, virsec-agent.msi when Virsec
            // is disabled.
            return installChain.Where(item => !item.InstallerName.ToUpper().StartsWith(VirsecPrefix));
        }
    }
}
