/*
 * Internal validator output with a rating and an error code, read by the enforcer to decide
 * compliance.
 */
namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    internal class PasswordValidationResult
    {
        public PasswordRating Rating { get; set; }
        public PasswordValidationErrorCode ErrorCode { get; set; }
    }
}
