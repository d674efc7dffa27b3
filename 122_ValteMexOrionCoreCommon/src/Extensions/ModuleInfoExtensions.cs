/*
 * Converts a module description into an installed-module record by copying its product short name,
 * product name and version. A null module throws ArgumentNullException rather than yielding an
 * empty record.
 */
using System;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Extensions
{
    public static class ModuleInfoExtensions
    {
        public static InstalledModuleInfo AsInstalledModuleInfo(this ModuleInfo module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            return new InstalledModuleInfo
            {
                ShortName = module.ProductShortName,
                Name = module.ProductName,
                Version = module.Version
            };
        }
    }
}
