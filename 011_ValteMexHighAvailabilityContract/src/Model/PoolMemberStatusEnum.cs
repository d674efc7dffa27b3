/*
 * Member statuses for data-contract serialization, declared out of numeric order; no member is 0,
 * the default value.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [Serializable]
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Pool")]
    public enum PoolMemberStatusEnum
    {
        [EnumMember] Up = 1,
        [EnumMember] Critical = 14,
        [EnumMember] Down = 2,
        [EnumMember] Dormant = 6,
        [EnumMember] Disabled = 27
    }
}
