/*
 * Derives extra licence views from a base licence without changing the base. GetOrcLicense tries a
 * NAM rule and then a SAM rule. For a matching product whose single-key feature is 1, it returns a
 * copy with the ORC core and product features forced to 1, and otherwise it falls back to the base
 * licence. GetBundleLicenses turns features under a fixed module prefix into one virtual licence
 * per module, gathering each module's sub-features beneath it.
 */
namespace ValteMex.Orion.Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using ValteMex.Licensing.Gen4.Interfaces;
    using ValteMex.Licensing.Gen4.Models;
    using ValteMex.Logging;

    internal class VirtualLicenseFactory : IVirtualLicenseFactory
    {
        /// <summary>
        /// Matched case-insensitively, and its length is cut off to get the module part of a
        /// feature name.
        /// </summary>
        private const string VirtualModulePrefix = "ValteMex.Orion.Module.";

        private static readonly Log Log = new Log();
        private static readonly string[] SingleKeyFeature = new[] { "ValteMex.Orion.Is.SingleKey" };
        private static readonly string[] OrcCoreAndNpmFeatures = new[] { "Core.FeatureManager.Features.ORC.Core", "Core.FeatureManager.Features.ORC.NPM" };
        private static readonly string[] OrcCoreAndSamFeatures = new[] { "Core.FeatureManager.Features.ORC.Core", "Core.FeatureManager.Features.ORC.SAM" };
        /// <summary>
        /// Shared empty list used when the base licence has no strings.
        /// </summary>
        private static readonly ReadOnlyCollection<LicenseString> EmptyLicenseStrings = new ReadOnlyCollection<LicenseString>(new LicenseString[0]);

        public ILicenseDetail GetOrcLicense(ILicenseDetail baseLicense)
        {
            // The first non-null rule wins. The base licence itself is returned when the product
            // name matches neither rule, when the single-key feature is not 1, or when both ORC
            // features of the matching rule are already 1.
            return GetOrcLicense(baseLicense, "NAM", SingleKeyFeature, OrcCoreAndNpmFeatures)
                ?? GetOrcLicense(baseLicense, "SAM", SingleKeyFeature, OrcCoreAndSamFeatures)
                ?? baseLicense;
        }

        private ILicenseDetail GetOrcLicense(ILicenseDetail licenseDetail, string requiredProductName, string[] requiredFeatures, string[] enabledFeatures)
        {
            if (!licenseDetail.ProductName.Equals(requiredProductName, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // The copy is case-insensitive, so two features whose names differ only in case make
            // ToDictionary throw.
            var features = licenseDetail.Features.ToDictionary(k => k.Key, v => v.Value, StringComparer.OrdinalIgnoreCase);

            if (!AreFeaturesEnabled(features, requiredFeatures))
            {
                return null;
            }

            // Nothing is added when every target feature is already 1, so this rule yields null
            // and the caller moves on.
            if (AreFeaturesEnabled(features, enabledFeatures))
            {
                return null;
            }

            // Any target feature that is missing or not 1 is replaced with value 1; for example,
            // Core = 1 and NPM = 0 leave Core as it is and set NPM to 1.
            foreach (var feature in enabledFeatures.Where(f => !IsFeatureEnabled(features, f)))
            {
                features.Remove(feature);
                features.Add(feature, 1);
            }

            // Strings fall back to the shared empty list.
            var strings = licenseDetail.Strings ?? EmptyLicenseStrings;
            var featureSet = new ReadOnlyCollection<LicenseFeature>(features.Select(f => new LicenseFeature(f.Key, f.Value)).ToList());

            // The copy keeps the base licence's version and product name and changes only the
            // feature set.
            return new VirtualLicenseDetail(licenseDetail, licenseDetail.LicenseVersion, licenseDetail.ProductName, featureSet, strings);
        }

        private bool AreFeaturesEnabled(Dictionary<string, ulong> features, string[] requiredFeatures)
        {
            return requiredFeatures.All(requiredFeature => IsFeatureEnabled(features, requiredFeature));
        }

        private bool IsFeatureEnabled(Dictionary<string, ulong> features, string requiredFeature)
        {
            // Only the exact value 1 counts as enabled, so a value of 2 is treated as disabled and
            // would be overwritten with 1.
            return features.TryGetValue(requiredFeature, out var featureValue)
                && featureValue == 1;
        }

        public IReadOnlyCollection<ILicenseDetail> GetBundleLicenses(ILicenseDetail baseLicense)
        {
            if (baseLicense == null)
            {
                throw new ArgumentNullException(nameof(baseLicense));
            }

            // Licences without the bundle single-key install feature yield an empty collection and
            // not null.
            if (!KnownLicenses.HasBundleSingleKeyInstallFeature(baseLicense))
            {
                return Array.Empty<License>();
            }

            // The guard keeps the identity string from being built when debug logging is off.
            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("Bundle SingleKey License detected: {0}", baseLicense.ToIdentity()));
            }

            // Module entries and module sub-features come from the same list. A module that has no
            // sub-features gets an empty sequence from the lookup, so its licence has only the
            // virtual marker feature. Sub-features of a module that has no module entry are
            // dropped.
            var virtualModules = GetVirtualModules(baseLicense.Features);
            var virtualFeatures = GetVirtualModulesFeatures(baseLicense.Features);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("Virtual modules and features found in license:\n"
                    + string.Join("\n", virtualModules.Select(m => m.Key + ":\n  " + virtualFeatures[m.Key].Format("\n  "))));
            }

            // Each module licence gets its own features plus "ValteMex.Orion.Is.Virtual" = 1, its
            // product name from the module name and its version from the module feature's value.
            return virtualModules.Select(module => new { module, features = new ReadOnlyCollection<LicenseFeature>(virtualFeatures[module.Key].Concat(new[] { new LicenseFeature("ValteMex.Orion.Is.Virtual", 1) }).ToList()) })
                .Select(a => new VirtualLicenseDetail(baseLicense, a.module.Value, a.module.Key, a.features))
                .ToArray();
        }

        /// <summary>
        /// Takes features named exactly prefix plus one dot-free segment, e.g.
        /// "ValteMex.Orion.Module.Abc" with value 5 gives ("Abc", 5); values above int.MaxValue are
        /// clamped to it before the cast.
        /// </summary>
        internal static ICollection<KeyValuePair<string, int>> GetVirtualModules(IEnumerable<LicenseFeature> baseFeatures)
        {
            // The prefix match ignores case, but the module name keeps the casing it has in the
            // feature's own name.
            return baseFeatures
                .Where(feature => feature.Key.StartsWith(VirtualModulePrefix, StringComparison.OrdinalIgnoreCase))
                .Select(feature => new { feature, moduleName = feature.Key.Substring(VirtualModulePrefix.Length)})
                .Where(a => !a.moduleName.Contains("."))
                .Select(a => new KeyValuePair<string, int>(a.moduleName, (int)Math.Min(int.MaxValue, a.feature.Value)))
                .ToArray();
        }

        /// <summary>
        /// Groups features like "ValteMex.Orion.Module.Abc.Feature.X.Y" under module "Abc" as
        /// feature "X.Y"; the split limit of 2 keeps later ".Feature." text inside the feature
        /// name.
        /// </summary>
        internal static ILookup<string, LicenseFeature> GetVirtualModulesFeatures(IEnumerable<LicenseFeature> baseFeatures)
        {
            // The lookup compares keys case-sensitively, so a module's sub-features are found only
            // when the module segment is cased the same way in both feature names. For example,
            // "ValteMex.Orion.Module.Abc.Feature.X" becomes module "Abc" with feature "X".
            return baseFeatures
                .Where(feature => feature.Key.StartsWith(VirtualModulePrefix, StringComparison.OrdinalIgnoreCase))
                .Where(feature => feature.Key.Contains(".Feature."))
                .Select(feature => new { feature, featureSplit = feature.Key.Substring(VirtualModulePrefix.Length).Split(new[] { ".Feature." }, 2, StringSplitOptions.None) })
                .Select(a => new { module = a.featureSplit[0], virtualFeature = new LicenseFeature(a.featureSplit[1], a.feature.Value) })
                .ToLookup(f => f.module, f => f.virtualFeature);
        }
    }
}
