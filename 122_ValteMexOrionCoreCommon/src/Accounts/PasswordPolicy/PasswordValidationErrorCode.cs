/*
 * Error codes returned with policy checks. They are marked as a data contract and serialize by
 * member name because no Value is given, with NoError as the zero default.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    [DataContract(Name = "PasswordValidationErrorCode")]
    public enum PasswordValidationErrorCode
    {
        [EnumMember]
        NoError = 0,

        [EnumMember]
        PasswordNotStrongEnough = 1,

        [EnumMember]
        PasswordTooShort = 2,

        [EnumMember]
        PasswordTooLong = 3
    }
}
