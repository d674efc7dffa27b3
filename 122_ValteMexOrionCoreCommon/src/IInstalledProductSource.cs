/*
 * Internal contract yielding module information for installed products.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    internal interface IInstalledProductSource
    {
        IEnumerable<ModuleInfo> GetModules();
    }
}
