using System.Collections.Generic;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallationReporterProvider
    {
        /// <summary>
        /// Returns reporters configuration based on operation and its precondition
        /// </summary>
        IEnumerable<IInstallationReporter> GetReporters();
    }
}
