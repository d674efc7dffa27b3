/*
 * Operand-count kinds for operators, made serializable through DataContract and EnumMember
 * attributes.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Reporting
{
    [DataContract]
    public enum OperatorType
    {
        [EnumMember]
        Unary,
        [EnumMember]
        Binary,
        [EnumMember]
        Nary
    }
}
