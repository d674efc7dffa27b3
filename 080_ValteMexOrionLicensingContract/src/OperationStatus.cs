/*
 * Serializable outcome of an operation: None is the zero default, followed by NotExecuted, Error
 * or Executed. Members travel by name.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "OperationStatus", Namespace = ServiceContract.Namespace)]
    public enum OperationStatus
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        NotExecuted = 1,
        [EnumMember]
        Error = 2,
        [EnumMember]
        Executed = 3,
    }
}
