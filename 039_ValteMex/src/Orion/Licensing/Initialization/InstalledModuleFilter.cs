/*
 * Hides licenses from an inventory according to the installed modules and two display settings. It
 * plugs into LicenseInventoryWrapperFilterBase, so FilterLicenses runs on each GetLicenses result.
 * A license is kept when it passes IsOrionLicense or non-Orion display is enabled. It must also
 * either not be an evaluation or temp key for a module that is missing, or uninstalled-evaluation
 * display must be enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Gen4.Interfaces;
using LicenseType = ValteMex.Licensing.Gen4.Models.LicenseType;
using ValteMex.Logging;

namespace ValteMex.Orion.Licensing.Initialization
{
    internal class InstalledModuleFilter : LicenseInventoryWrapperFilterBase
    {
        private static readonly Log Log = new Log();
        
        private readonly IModuleInventory _moduleInventory;
        private readonly ILicenseInventorySettings _inventorySettings;

        public InstalledModuleFilter(
            ILicenseInventory inventory,
            IModuleInventory moduleInventory,
            ILicenseInventorySettings inventorySettings
            ) : base(inventory)
        {
            _moduleInventory = moduleInventory ?? throw new ArgumentNullException(nameof(moduleInventory));
            // Settings may be null; FilterLicenses then treats both display flags as false.
            _inventorySettings = inventorySettings;
        }

        /// <summary>
        /// Returns true only for evaluation or temp-key licenses with no module matching both
        /// license version and name, where the module name is LicenseName, or Name when that is
        /// null, compared ignoring case. Example: product "abc" version 3 against a module with
        /// Name "ABC", null LicenseName and LicenseVersion 3 matches, so the result is false and
        /// the license stays.
        /// </summary>
        private static bool IsEvalForUninstalledModule(
            ILicenseDetail license,
            IEnumerable<ModuleInventory.Entry> modules)
        {
            if (license.LicenseType != LicenseType.Evaluation && !license.IsTempKey)
                return false;

            foreach (var module in modules)
            {
                if (module.LicenseVersion == license.LicenseVersion &&
                    string.Equals(
                        module.LicenseName ?? module.Name,
                        license.ProductName,
                        StringComparison.OrdinalIgnoreCase))
                {
                    return false; //evaluation license is valid
                }
            }
            return true;
        }

        protected override IReadOnlyCollection<ILicenseDetail> FilterLicenses(IReadOnlyCollection<ILicenseDetail> licenses)
        {
            // Modules are materialized once because IsEvalForUninstalledModule scans them for
            // every license; when no modules are reported at all, nothing is filtered.
            var modules = _moduleInventory.Modules().ToArray();
            if (modules.Length == 0)
                return licenses;

            var displayNonOrionProductLicenses = _inventorySettings?.DisplayNonOrionProductLicenses ?? false;
            var displayUninstalledProductEvaluations = _inventorySettings?.DisplayUninstalledProductEvaluations ?? false;

            if (Log.IsDebugEnabled)
            {
                Log.Debug(
                    $"License inventory settings: [" +
                    $"DisplayNonOrionProductLicenses:{displayNonOrionProductLicenses}, " +
                    $"DisplayUninstalledProductEvaluations:{displayUninstalledProductEvaluations}]");

                // The debug listing uses the negated predicate, so it logs the licenses being
                // removed, not the ones returned.
                var filteredLicenses = licenses
                    .Where(l => !((l.IsOrionLicense() || displayNonOrionProductLicenses) &&
                                  (!IsEvalForUninstalledModule(l, modules) || displayUninstalledProductEvaluations)))
                    .Select(l => l.ToIdentity())
                    .Format(Environment.NewLine)
                    .DefaultIfEmpty("NONE");

                Log.Debug($"Filtered licenses:\r\n{filteredLicenses}");
            }

            return licenses
                .Where(l => (l.IsOrionLicense() || displayNonOrionProductLicenses) &&
                            (!IsEvalForUninstalledModule(l, modules) || displayUninstalledProductEvaluations))
                .ToList();
        }
    }
}
