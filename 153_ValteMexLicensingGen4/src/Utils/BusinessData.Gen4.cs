/*
 * Fills in license features and strings that a license lacks, based on its product name, license
 * version and temp-key status. AddDefaultFeatures and AddDefaultStrings change the caller's lists
 * in place. They add an entry only when its key is missing, except for the "Core" 2010 license,
 * where some features are replaced outright. GetDisplayNameOverride and ForceEvalExpirations use
 * the same product/version test to decide the display name and the expiry policy. Default template
 * ids and names come from the KnownTemplateDetails lookup tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Utils
{
    /// <summary>
    /// Provides default license business data that are derived from the license type, product type, and existing business data.
    /// </summary>
    internal static class BusinessData
    {
        /// <summary>
        /// For the "Core" 2010 license, the cumulative flag is forced to 1. Any existing entry is
        /// removed first, so no key ends up duplicated; key matching here ignores case. The
        /// template id is added last, and only if none is present.
        /// </summary>
        public static void AddDefaultFeatures(ILicense license, List<LicenseFeature> features)
        {
            if ("Core".Equals(license.ProductName, StringComparison.OrdinalIgnoreCase) && license.LicenseVersion == 2010)
            {
                features.RemoveAll((f) => string.Equals(f.Key, WellKnownFeatures.IsCumulativeFeatureName, StringComparison.OrdinalIgnoreCase));
                features.Add(new LicenseFeature(WellKnownFeatures.IsCumulativeFeatureName, 1));
                if (license.IsTempKey())
                {
                    var stackedPollingEngine = features.FirstOrDefault(x => string.Equals(x.Key, "Core.FeatureManager.Features.StackablePollingEngine", StringComparison.OrdinalIgnoreCase));
                    // A missing stackable-engine feature counts the same as one with value 0. In
                    // both cases, temp keys get the polling-engine and website features forced to
                    // 1.
                    if (stackedPollingEngine == null || stackedPollingEngine.Value == 0)
                    {
                        features.RemoveAll((f) => string.Equals(f.Key, "Core.FeatureManager.Features.PollingEngine", StringComparison.OrdinalIgnoreCase));
                        features.Add(new LicenseFeature("Core.FeatureManager.Features.PollingEngine", 1));

                        features.RemoveAll((f) => string.Equals(f.Key, "Core.FeatureManager.Features.Website", StringComparison.OrdinalIgnoreCase));
                        features.Add(new LicenseFeature("Core.FeatureManager.Features.Website", 1));
                    }
                }
            }

            if (!features.Any(x => string.Equals(x.Key, WellKnownFeatures.LicenseTemplateIdFeatureName, StringComparison.OrdinalIgnoreCase)))
            {
                // When no template matches the license version, the id falls back to 0.
                int defaultTemplateId = GetDefaultLicenseTemplateId(license.ProductName, license.LicenseVersion) ?? 0;
                features.Add(new LicenseFeature(WellKnownFeatures.LicenseTemplateIdFeatureName, (ulong)defaultTemplateId));
            }
        }
        public static void AddDefaultStrings(ILicense license, List<LicenseString> strings)
        {
            // String keys are compared with ordinal, case-sensitive equality, unlike the
            // case-insensitive feature-key checks.
            if (!strings.Any(x=> string.Equals(x.Key, WellKnownStrings.BaseProductNameKey)))
            {


                string baseProductName;
                if (!KnownTemplateDetails.ProductNameToProductDisplayName.TryGetValue(license.ProductName ?? string.Empty, out baseProductName) || string.IsNullOrWhiteSpace(baseProductName))
                {
                    baseProductName = null;
                }
                // The base name falls back to the raw product name and then to empty, so this key
                // is always added. The family-name key below is skipped entirely when there's no
                // non-blank entry.
                strings.Add(new LicenseString(WellKnownStrings.BaseProductNameKey, baseProductName ?? license.ProductName ?? string.Empty));
            }
            if(!strings.Any(x => string.Equals(x.Key, WellKnownStrings.ProductFamilyNameKey)))
            {
                string productFamilyName;
                if (KnownTemplateDetails.ProductNameToProductFamily.TryGetValue(license.ProductName ?? string.Empty, out productFamilyName) && !string.IsNullOrWhiteSpace(productFamilyName))
                {
                    strings.Add(new LicenseString(WellKnownStrings.ProductFamilyNameKey, productFamilyName));
                }
            }
        }

        /// <summary>
        /// A replacement name is returned only in one case. The license must be a "Core" 2010 temp
        /// key, its display name must exactly match one of the two listed names, and the stackable
        /// engine feature must be missing or 0. Null means the original name is kept.
        /// </summary>
        public static string GetDisplayNameOverride(ILicense license, List<LicenseFeature> features)
        {
            if (!"Core".Equals(license.ProductName, StringComparison.OrdinalIgnoreCase) || license.LicenseVersion != 2010 ||
                !license.IsTempKey() || !(license.DisplayName.Equals("Orion Additional Polling Engine") || license.DisplayName.Equals("Orion Additional Web Server")))
            {
                return null;
            }

            var stackedPollingEngine = features.FirstOrDefault(x => string.Equals(x.Key, "Core.FeatureManager.Features.StackablePollingEngine", StringComparison.OrdinalIgnoreCase));
            if (stackedPollingEngine != null && stackedPollingEngine.Value != 0)
            {
                return null;
            }
            return "Orion Scalability Engine Evaluation";
        }

        private static int? GetDefaultLicenseTemplateId(string productName, int licenseVersion)
        {
            // The first template whose LicenseVersion matches is used. The null-conditional
            // operator gives null when none matches.
            return KnownTemplateDetails.ProductNameToDetails[productName].FirstOrDefault(tmplt => tmplt.LicenseVersion == licenseVersion)?.TemplateId;
        }
        
        /// <summary>
        /// A null license and the "Core" 2010 license are exempt. Otherwise only four license types
        /// force eval expirations.
        /// </summary>
        public static bool ForceEvalExpirations(ILicense license)
        {
            if (license == null)
            {
                return false;
            }

            if ("Core".Equals(license.ProductName, StringComparison.OrdinalIgnoreCase) && license.LicenseVersion == 2010)
            {
                return false;
            }
            
            return license.LicenseType == LicenseType.FreeTool
                || license.LicenseType == LicenseType.Commercial
                || license.LicenseType == LicenseType.VolumeCommercial
                || license.LicenseType == LicenseType.EvalExtension;
        }
    }
}
