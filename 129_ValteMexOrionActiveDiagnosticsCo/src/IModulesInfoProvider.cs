/*
 * Contract for any source that supplies a sequence of module information.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public interface IModulesInfoProvider
    {
        IEnumerable<ModuleInfo> GetModulesInfo();
    }
}
