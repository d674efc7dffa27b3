/*
 * Overall pool status for data-contract serialization, with Unknown as 0 so an unset value reads
 * as Unknown.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [Serializable]
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Pool")]
    public enum PoolStatus
    {
        [EnumMember] Unknown = 0,
        [EnumMember] FullyOperational = 1,
        [EnumMember] Down = 2,
        [EnumMember] PartiallyOperational = 3,
        [EnumMember] Disabled = 4
    }
}
