/*
 * Pairs a license snapshot with a UTC validity window. IsEffective converts the current SystemTime
 * to UTC and tests it against both bounds.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.LocalLeases
{
    [DataContract(Name = nameof(LicenseLease), Namespace = "http://schemas.vendor.example/2016/Orion/Licensing")]
    [KnownType(typeof(LicenseDetail))]
    public class LicenseLease
    {
        [DataMember(Order = 1)]
        public DateTime ValidFromUtc { get; set; }

        [DataMember(Order = 2)]
        public DateTime ValidToUtc { get; set; }
        
        [DataMember(Order = 3)]
        public LicenseDetail License { get; set; }

        public bool IsEffective
        {
            get
            {
                DateTime utcNow = SystemTime.Now.ToUniversalTime();
                // Both ends are inclusive, so a lease whose ValidToUtc equals now still counts as
                // effective.
                return (this.ValidFromUtc <= utcNow) && (utcNow <= this.ValidToUtc);
            }
        }
    }
}
