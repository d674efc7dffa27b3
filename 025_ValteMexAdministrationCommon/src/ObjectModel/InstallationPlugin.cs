using System.Collections.Generic;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// An installation workflow: the installer pages it shows, in order.
    /// </summary>
    public abstract class InstallationPlugin
    {
        public abstract IReadOnlyList<InstallerPage> InstallerPages { get; }
    }
}
