using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Enums
{
    /// <summary>
    /// How a switch port carries VLANs; Unsupported where the device does not tell.
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public enum VlanPortType
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Access = 1,
        [EnumMember] Trunk = 2,
        [EnumMember] Unsupported = 3
    }
}
