/*
 * Turns a module info string into installed module entries and decides from them whether
 * diagnostics can run.
 */
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Diagnostics.WebApi.DataAccess
{
    public interface IModuleVersionHelper
    {
        InstalledModuleInfo[] ParseModuleInfo(string moduleInfo);
        bool IsDoWReady(InstalledModuleInfo[] installedModules);
    }
}
