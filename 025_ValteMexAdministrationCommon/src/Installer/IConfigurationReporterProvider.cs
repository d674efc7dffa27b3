/*
 * Contract that supplies the set of configuration progress reporters.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Installer
{
    public interface IConfigurationReporterProvider
    {
        IEnumerable<IConfigurationProgressReporter> GetReporters();
    }
}
