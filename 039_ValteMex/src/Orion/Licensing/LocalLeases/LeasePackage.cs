using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// The leases issued to one machine, as stored in the local lease file.
    /// </summary>
    [DataContract(Name = nameof(LeasePackage), Namespace = SerializationContract.Namespace)]
    [KnownType(typeof(LicenseLease))]
    public class LeasePackage
    {
        [DataMember(Order = 1)]
        public MachineIdentity IssuedTo { get; set; }

        [DataMember(Order = 2)]
        public DateTime IssuedOnUtc { get; set; }

        [DataMember(Order = 3)]
        public List<LicenseLease> Leases { get; set; }

        /// <summary>
        /// The leases valid at this moment (see <see cref="LicenseLease.IsEffective"/>).
        /// </summary>
        public LicenseLease[] GetEffectiveLeases()
        {
            return (Leases ?? new List<LicenseLease>()).Where(lease => lease.IsEffective).ToArray();
        }
    }
}
