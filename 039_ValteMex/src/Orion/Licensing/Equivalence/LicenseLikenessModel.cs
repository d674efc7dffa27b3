/*
 * Wraps a license detail with a priority and its identities, and exposes cached flags and a
 * filtered feature list that LicenseLikenessComparer reads. Identity and FamilyIdentity are
 * computed once in the constructor. The module, blanket and cumulative flags and the feature list
 * are each computed on first read and then reused. LicensePriority is a two-level ordering key:
 * master priority first, additional priority second.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Orion.Licensing.Equivalence
{
    public class LicenseLikenessModel<TLicense> where TLicense : ILicenseDetail
    {
        readonly Lazy<bool> _isOrionModule;
        readonly Lazy<bool> _isAdditionalBlanket;
        readonly Lazy<bool> _isCumulative;
        /// <summary>
        /// Holds only the feature keys that pass the prefix whitelist, sorted, so two models with
        /// the same keys yield identical sequences.
        /// </summary>
        readonly Lazy<ICollection<string>> _whitelistedFeatures;

        // The baked-in feature whitelist
        readonly string[] _featureWhitelist = new[]
        {
            "Core.FeatureManager.Features.",
            "Core.FeatureManager.MaxElementCount."
        };

        public LicenseLikenessModel(TLicense license, LicensePriority priority)
        {
            if (license == null)
            {
                throw new ArgumentNullException(nameof(license));
            }

            License = license;
            Priority = priority;

            Identity = license.ToIdentity();
            FamilyIdentity = license.ToFamilyIdentity();

            // LazyThreadSafetyMode.None leaves these caches unsynchronized, so a model should be
            // read from one thread at a time.
            _isOrionModule = new Lazy<bool>(() => License.IsOrionModule(),
                System.Threading.LazyThreadSafetyMode.None);
            _isAdditionalBlanket = new Lazy<bool>(() => License.IsAdditionalBlanket(),
                System.Threading.LazyThreadSafetyMode.None);
            _isCumulative = new Lazy<bool>(() => License.IsCumulative(),
                System.Threading.LazyThreadSafetyMode.None);
            // FilterFeatures runs only on the first read of Features, by which point License has
            // been assigned.
            _whitelistedFeatures = new Lazy<ICollection<string>>(FilterFeatures,
                System.Threading.LazyThreadSafetyMode.None);
        }

        public TLicense License { get; }

        public LicensePriority Priority { get; }

        public ILicenseIdentity Identity { get; }

        public ILicenseFamilyIdentity FamilyIdentity { get; }

        public bool IsOrionModule => _isOrionModule.Value;

        public bool IsAdditionalBlanket => _isAdditionalBlanket.Value;

        public bool IsCumulative => _isCumulative.Value;

        public ICollection<string> Features => _whitelistedFeatures.Value;

        /// <summary>
        /// A key is kept when it starts with any whitelist prefix, so
        /// "Core.FeatureManager.Features.X" stays and "Other.X" is dropped; the ordered result is
        /// materialized so later reads see a fixed snapshot.
        /// </summary>
        internal ICollection<string> FilterFeatures() => License.Features
            .Select(f => f.Key)
            .Where(f => _featureWhitelist.Any(f.StartsWith))
            .OrderBy(f => f)
            .ToArray();
    }

    /// <summary>
    /// Ordering is by master priority, and additional priority only breaks ties.
    /// </summary>
    public struct LicensePriority
        : IEquatable<LicensePriority>
        , IComparable<LicensePriority>
    {
        readonly int _masterPriority;
        readonly int _additionalPriority;

        public LicensePriority(int masterPriority, int additionalPriority)
        {
            _masterPriority = masterPriority;
            _additionalPriority = additionalPriority;
        }

        public bool Equals(LicensePriority other)
        {
            var result = _masterPriority == other._masterPriority && _additionalPriority == other._additionalPriority;
            return result;
        }

        /// <summary>
        /// Example: (1, 5) against (1, 2) gives cr1 = 0 and cr2 = 1, so the result is 1; (0, 9)
        /// against (1, 0) gives -1 from the master part alone.
        /// </summary>
        public int CompareTo(LicensePriority other)
        {
            var cr1 = _masterPriority.CompareTo(other._masterPriority);
            var cr2 = _additionalPriority.CompareTo(other._additionalPriority);
            return cr1 != 0 ? cr1 : cr2;
        }
    }
}
