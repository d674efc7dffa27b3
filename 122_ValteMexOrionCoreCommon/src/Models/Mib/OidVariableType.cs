using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Mib
{
    /// <summary>
    /// Stored and serialized values. The explicit numbers keep older values stable, for example
    /// MacAddress stays 3 and WirelessRate stays 8.
    /// </summary>
    [DataContract(Name = "OidVariableType", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public enum OidVariableType
    {
        [EnumMember]None,
        [EnumMember]Text,

        // this is back from enum that was interlaced with another values
        [EnumMember]MacAddress = 3,
        [EnumMember]IPAddress,
        [EnumMember]Counter,
        [EnumMember]Gauge,
        [EnumMember]WirelessRate = 8,
        [EnumMember]TrueFalse,
        [EnumMember]FalseTrue,
        [EnumMember]CleanMacAddress,
        [EnumMember]HexValue,

        /// <summary>
        /// Continues implicitly from HexValue, so TimeTicks is 13 and ByteValue is 17.
        /// </summary>
        [EnumMember]TimeTicks,
        [EnumMember]HighBandwidth,
        [EnumMember]AdminStatus,
        [EnumMember]OperationalStatus,
        [EnumMember]ByteValue,

        /// <summary>
        /// Set explicitly to the numbers skipped before MacAddress and WirelessRate.
        /// </summary>
        [EnumMember]Enumeration = 2,
        [EnumMember]Sequence = 7,
    }
}
