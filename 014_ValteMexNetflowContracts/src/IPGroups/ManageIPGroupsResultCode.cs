/*
 * Result codes for managing IP groups, serialized as a data contract with fixed numbers.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.IPGroups
{
    /// <summary>
    /// The serialized name spells IP in capitals, unlike the C# type name.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/NTA", Name = "ManageIPGroupsResultCode")]
    public enum ManageIpGroupsResultCode
    {
        [EnumMember]
        Succeed = 0,
        [EnumMember]
        ApplicationCollision = 1,
        [EnumMember]
        InvalidIpGroupId = 2,
        [EnumMember]
        GenericError = 3,
    }
}
