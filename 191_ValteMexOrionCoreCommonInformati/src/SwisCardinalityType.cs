/*
 * Cardinality values marked EnumMember so data-contract serialization writes them by name.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.InformationService
{
    public enum SwisCardinalityType
    {
        [EnumMember]
        Zero,
        [EnumMember]
        Single,
        [EnumMember]
        Many
    }
}
