/*
 * Grants one LicenseDetail for a period bounded by ValidFromUtc and ValidToUtc, and is the element
 * type of LeasePackage.Leases.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseLease", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseLease
    {
        [DataMember]
        public DateTime ValidFromUtc { get; set; }

        [DataMember]
        public DateTime ValidToUtc { get; set; }

        [DataMember]
        public LicenseDetail License { get; set; }
    }
}
