using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Sets install chain items Source property depending on installer availability
    /// </summary>
    public interface IInstallerAvailabilityChecker
    {
        /// <summary>
        /// Updates the Source of each item it is given and returns nothing.
        /// </summary>
        void SetInstallerSources(IEnumerable<InstallChainItem> items);
    }
}
