/*
 * Contract for querying installed modules. It returns the customer id and the module list, and
 * gives info, version or installed state for one module identified by tag. One installed check
 * takes a tab name instead of a tag.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public interface IModulesCollectorWrapper
    {
        Guid GetCustomerUniqueId();

        List<ModuleInfo> GetInstalledModules();

        ModuleInfo GetModuleInfo(string moduleTag);

        bool IsModuleInstalledbyTabName(string moduleTab);

        bool IsModuleInstalled(string moduleTag);

        Version GetModuleVersion(string moduleTag);

        String GetObservabilityVersion();
    }
}
