using System.Collections.Generic;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Generic form of IInstallationReporterProvider.
    /// </summary>
    public interface IReporterProvider<T> where T : IReporter
    {
        /// <summary>
        /// Returns reporters configuration based on operation and its precondition
        /// </summary>
        IEnumerable<T> GetReporters();
    }
}
