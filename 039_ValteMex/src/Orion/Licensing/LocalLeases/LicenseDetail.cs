/*
 * Serializable snapshot of a license: a data contract with the same properties as ILicenseDetail,
 * which LicenseLease carries as its License member. Create copies any ILicenseDetail field by
 * field and rebuilds the feature and string lists from new objects. GetValue and GetString look
 * values up in those lists by key.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// The KnownType entries let the DataContractSerializer accept the concrete feature and string
    /// types and the read-only collection types held by Features and Strings.
    /// </summary>
    [DataContract(Name = nameof(LicenseDetail), Namespace = "http://schemas.vendor.example/2016/Orion/Licensing")]
    [KnownType(typeof(LicenseFeature))]
    [KnownType(typeof(ReadOnlyCollection<LicenseFeature>))]
    [KnownType(typeof(LicenseString))]
    [KnownType(typeof(ReadOnlyCollection<LicenseString>))]
    public class LicenseDetail : ILicenseDetail
    {
        [DataMember]
        public bool IsExpired { get; set; }

        [DataMember]
        public bool IsTempKey { get; set; }

        [DataMember]
        public bool IsReleaseCandidate { get; set; }

        [DataMember]
        public LicenseType LicenseType { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public int LicenseVersion { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string ActivationKey { get; set; }

        [DataMember]
        public uint LicenseFamilyId { get; set; }

        [DataMember]
        public DateTime Expiration { get; set; }

        [DataMember]
        public DateTime OriginalExpiration { get; set; }

        [DataMember]
        public DateTime MaintenanceExpiration { get; set; }

        [DataMember]
        public int ExpirationDaysLeft { get; set; }

        [DataMember]
        public string CustomerId { get; set; }

        [DataMember]
        public string Thumbprint { get; set; }

        [DataMember]
        public ulong? PrimaryQuantity { get; set; }

        [DataMember]
        public ReadOnlyCollection<LicenseFeature> Features { get; set; }

        [DataMember]
        public ReadOnlyCollection<LicenseString> Strings { get; set; }

        /// <summary>
        /// Returns the value of the first feature whose key equals name under ordinal,
        /// case-insensitive comparison. It returns null when Features is null or no key matches.
        /// With duplicate keys the earliest entry wins.
        /// </summary>
        public ulong? GetValue(string name)
        {
            var feature = Features?.FirstOrDefault(item => string.Equals(name, item.Key, StringComparison.OrdinalIgnoreCase));

            return feature?.Value;
        }

        /// <summary>
        /// Same lookup over Strings, so a key "Edition" also matches "edition". A null Strings list
        /// or an unmatched key gives null.
        /// </summary>
        public string GetString(string name)
        {
            var feature = Strings?.FirstOrDefault(item => string.Equals(name, item.Key, StringComparison.OrdinalIgnoreCase));

            return feature?.Value;
        }

        /// <summary>
        /// Builds a detached copy. A null Features or Strings on the source becomes an empty
        /// read-only collection, and every entry is re-created as a new LicenseFeature or
        /// LicenseString wrapped over a fresh array. Later changes to the copy's lists therefore
        /// never reach the source's lists. Passing a null detail throws a NullReferenceException at
        /// the first dereference.
        /// </summary>
        public static LicenseDetail Create(ILicenseDetail detail)
        {
            var features = (detail.Features ?? Enumerable.Empty<LicenseFeature>()).Select(x => new LicenseFeature(x.Key, x.Value)).ToArray();
            var strings = (detail.Strings ?? Enumerable.Empty<LicenseString>()).Select(x => new LicenseString(x.Key, x.Value)).ToArray();

            return new LicenseDetail
            {
                IsExpired = detail.IsExpired,
                IsTempKey = detail.IsTempKey,
                IsReleaseCandidate = detail.IsReleaseCandidate,
                LicenseType = detail.LicenseType,
                ProductName = detail.ProductName,
                LicenseVersion = detail.LicenseVersion,
                DisplayName = detail.DisplayName,
                ActivationKey = detail.ActivationKey,
                LicenseFamilyId = detail.LicenseFamilyId,
                Expiration = detail.Expiration,
                OriginalExpiration = detail.OriginalExpiration,
                MaintenanceExpiration = detail.MaintenanceExpiration,
                ExpirationDaysLeft = detail.ExpirationDaysLeft,
                CustomerId = detail.CustomerId,
                Thumbprint = detail.Thumbprint,
                PrimaryQuantity = detail.PrimaryQuantity,
                Features = new ReadOnlyCollection<LicenseFeature>(features),
                Strings = new ReadOnlyCollection<LicenseString>(strings)
            };
        }        
    }
}
