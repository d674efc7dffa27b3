/*
 * Both methods return installed module names as a string sequence; one is named Lazy.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public interface IModuleHelper
    {
        IEnumerable<string> GetInstalledModules();

        IEnumerable<string> GetInstalledModulesLazy();
    }
}
