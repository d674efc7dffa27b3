using System.Runtime.Serialization;

namespace ValteMex.NTM.Common.Enums
{
    /// <summary>
    /// Enumeration of possible (network) topology connections.
    /// </summary>
    [DataContract(Namespace = WCFSettings.NTMDataContractNamespace, Name = "NtmTopologyConnectionType")]
    public enum NtmTopologyConnectionType
    {
        /// <summary>
        /// Represents an Etherchannel connection type.
        /// </summary>
        [EnumMember]
        Etherchannel = 6,
        /// <summary>
        /// Represents a virtualization topology type.
        /// </summary>
        [EnumMember]
        Virtualization = 3,

        /// <summary>
        /// Represents a layer 2 (ISO/OSI) topology type.
        /// </summary>
        [EnumMember]
        Layer2 = 1,
        /// <summary>
        /// Represents a layer 3 (ISO/OSI) topology type.
        /// </summary>
        [EnumMember]
        Layer3 = 2,
        /// <summary>
        /// Represents a segment membership topology type.
        /// </summary>
        [EnumMember]
        SegmentMembership = 4,
        /// <summary>
        /// Represents a custom (user-defined) topology type.
        /// </summary>
        [EnumMember]
        CustomConnection = 5,
    }
}
