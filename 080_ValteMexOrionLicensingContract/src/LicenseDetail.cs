/*
 * Detailed, serializable description of one license: expiry and release flags, type, product and
 * version, activation key, family id, license and maintenance dates, days left, customer,
 * thumbprint, an optional quantity and lists of numeric features and string values.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing.Contract
{
    /// <summary>
    /// Registers the element types of the two lists with the serializer as known types.
    /// </summary>
    [DataContract(Name = "LicenseDetail", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    [KnownType(typeof(LicenseFeature))]
    [KnownType(typeof(LicenseString))]
    public class LicenseDetail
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

        /// <summary>
        /// Nullable, so a missing quantity stays distinguishable from zero.
        /// </summary>
        [DataMember]
        public ulong? PrimaryQuantity { get; set; }

        /// <summary>
        /// Features map keys to unsigned numbers and Strings map keys to text; neither list is
        /// initialized here, so either may be null.
        /// </summary>
        [DataMember]
        public List<LicenseFeature> Features { get; set; }

        [DataMember]
        public List<LicenseString> Strings { get; set; }
    }
}
