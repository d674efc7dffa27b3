using System.Collections.Generic;

using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Provides info about installed Orion modules.
    /// </summary>
    public interface IModulesInfoProvider
    {
        /// <summary>
        /// Gets installed Orion modules info.
        /// </summary>
        /// <returns>The <see cref="IEnumerable{ModuleInfo}"/>.</returns>
        IEnumerable<ModuleInfo> GetInstalledModulesInfo();
    }
}
