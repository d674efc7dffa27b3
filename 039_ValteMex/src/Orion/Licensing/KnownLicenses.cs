/*
 * Sorts licence details into kinds by combining licence type, the temp-key flag, the product name
 * and the presence of named feature values. Most checks go through the private HasFeature pair:
 * the two-argument form first requires a case-insensitive product-name match, then treats any
 * value from GetValue as present. Several checks build on others. IsOrionModule excludes
 * additional blankets and HA pools, IsAdditionalBlanket excludes stackable pollers, and the
 * subscription-only poller and website checks delegate to their IncludingEval forms. Changing one
 * test can therefore shift the results of others.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using System;

namespace ValteMex.Orion.Licensing
{
    internal static class KnownLicenses
    {
        /// <summary>
        /// True only for a non-perpetual temp key on the Core product that has both the
        /// polling-engine and the stackable-polling-engine features.
        /// </summary>
        public static bool IsStackablePoller(this ILicenseDetail license)
        {
            if (license.LicenseType == LicenseType.Perpetual) return false;
            if (!license.IsTempKey) return false;

            var hasPoller = license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.PollingEngine");
            var hasStackable = license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.StackablePollingEngine");

            return hasPoller && hasStackable;
        }

        /// <summary>
        /// Only Core licences qualify, and a perpetual Core licence always does. Any other Core
        /// licence must be a temp key that is not a stackable poller; for example, a Core
        /// subscription temp key with both polling features returns false.
        /// </summary>
        public static bool IsAdditionalBlanket(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            if (!KnownProducts.Core.Equals(license.ProductName, StringComparison.OrdinalIgnoreCase))
                return false;

            if (license.LicenseType == LicenseType.Perpetual) return true;

            return license.IsTempKey && !license.IsStackablePoller();
        }

        /// <summary>
        /// Products other than Core always give false, whatever features they carry.
        /// </summary>
        public static bool IsCoreModule(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            return license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.CoreOnlyTesting");
        }

        /// <summary>
        /// Every licence whose product is not Core passes unless it is an HA pool. Example: an NPM
        /// licence returns true, while a non-temp Core subscription returns false with the website
        /// feature and true with neither feature.
        /// </summary>
        public static bool IsOrionModule(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            if (license.IsAdditionalBlanket()) return false;
            if (license.IsHAPool()) return false;

            var hasWebsite = license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.Website");
            var hasPoller = license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.PollingEngine");

            return !(hasWebsite || hasPoller);
        }

        /// <summary>
        /// Returns true if the license is for an Orion module whose product is not Observability
        /// </summary>
        public static bool IsOrionModuleExceptObservability(this ILicenseDetail license)
        {
            // The product name here is compared with InvariantCultureIgnoreCase, while the other
            // product checks use OrdinalIgnoreCase.
            return license.IsOrionModule() && !license.ProductName.Equals(KnownProducts.Observability, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsAdditionalPoller(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            // Only Subscription and SubscriptionOverage licences count; every other type,
            // perpetual included, returns false before the feature test.
            if (license.LicenseType != LicenseType.Subscription && license.LicenseType != LicenseType.SubscriptionOverage) return false;

            return license.IsAdditionalPollerIncludingEval();
        }

        public static bool IsAdditionalPollerIncludingEval(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            // Core-only-testing licences and temp keys are excluded first, so only a regular Core
            // licence with the polling-engine feature returns true; no licence-type filter is
            // applied.
            if (license.IsCoreModule()) return false;

            if (license.IsTempKey) return false;

            return license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.PollingEngine");
        }

        public static bool IsAdditionalWebsite(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            if (license.LicenseType != LicenseType.Subscription && license.LicenseType != LicenseType.SubscriptionOverage) return false;

            return license.IsAdditionalWebsiteIncludingEval();
        }

        public static bool IsAdditionalWebsiteIncludingEval(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            // Same exclusions as the poller variant, but this tests the website feature instead.
            if (license.IsCoreModule()) return false;

            if (license.IsTempKey) return false;

            return license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.Website");
        }

        /// <summary>
        /// A subscription counts only when it is not a temp key and has a real expiry; an
        /// expiration of DateTime.MaxValue gives false.
        /// </summary>
        public static bool IsSubscription(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            if (license.LicenseType != LicenseType.Subscription) return false;

            if (license.IsTempKey) return false;

            return license.Expiration != DateTime.MaxValue;
        }

        public static bool IsHAPool(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            // The product must be HA, compared ordinally ignoring case, and the HA pool
            // element-count feature must have a value.
            return license.HasFeature(KnownProducts.HA, "Core.FeatureManager.MaxElementCount.HAPool");
        }

        public static bool HasPollerFeature(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            return license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.PollingEngine");
        }

        public static bool HasWebsiteFeature(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            return license.HasFeature(KnownProducts.Core, "Core.FeatureManager.Features.Website");
        }

        public static bool HasBundleSingleKeyInstallFeature(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            // This check and IsVirtualLicense use the one-argument HasFeature, so the feature
            // counts on any product.
            return license.HasFeature("ValteMex.Orion.Is.SingleKey");
        }

        public static bool IsVirtualLicense(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            return license.HasFeature("ValteMex.Orion.Is.Virtual");
        }

        private static bool HasFeature(this ILicenseDetail license, string productName, string featureName)
        {
            // The product match is tested first, so GetValue runs only for licences of the given
            // product.
            return StringComparer.OrdinalIgnoreCase.Equals(license.ProductName, productName) &&
                   license.HasFeature(featureName);
        }

        private static bool HasFeature(this ILicenseDetail license, string featureName)
        {
            // A feature is present when GetValue returns a value, whatever that value is.
            return license.GetValue(featureName).HasValue;
        }

        public static bool IsSoCLicense(this ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            // The match uses the exact display name, ignoring only case, so any change to that
            // text stops the match.
            return StringComparer.OrdinalIgnoreCase.Equals(license.DisplayName, "ValteMex Observability - Network Collector - Evaluation");
        }
    }
}
