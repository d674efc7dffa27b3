/*
 * Bundles the license leases issued to one machine with the issue time; Leases is not initialized,
 * so it stays null unless assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LeasePackage", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    [KnownType(typeof(LicenseLease))]
    public class LeasePackage
    {
        [DataMember]
        public MachineIdentity IssuedTo { get; set; }

        [DataMember]
        public DateTime IssuedOnUtc { get; set; }

        [DataMember]
        public List<LicenseLease> Leases { get; set; }
    }
}
