/*
 * Carries the enforcer's verdict, rating and error code, marked as a data contract so the
 * DataContractSerializer can serialize all three properties.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    [DataContract]
    public class PasswordPolicyValidationResult
    {
        [DataMember]
        public bool IsCompliant { get; set; }

        [DataMember]
        public PasswordRating Rating { get; set; }

        [DataMember]
        public PasswordValidationErrorCode ErrorCode { get; set; }
    }
}
