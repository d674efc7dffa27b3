/*
 * Licensing levels None, Basic and Full, each an EnumMember so data-contract serialization carries
 * it.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.LogMgmt.Contract.Models.Enums
{
    [DataContract(Namespace = "http://schemas.valtemex.com/2018/05/OLM/BusinessLayerPlugin")]
    public enum LicensingMode
    {
        [EnumMember]
        None,
        [EnumMember]
        Basic,
        [EnumMember]
        Full
    }
}
