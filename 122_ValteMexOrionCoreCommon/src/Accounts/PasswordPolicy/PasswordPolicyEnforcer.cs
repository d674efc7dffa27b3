/*
 * Decides whether a password passes policy by combining the policy switch with the validator's
 * rating. When the policy is disabled, every password is accepted and the validator is never
 * called. Otherwise the validator's rating must reach Medium, and any error code from the
 * validator takes precedence over the generic not-strong-enough code.
 */
using System;

namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    internal class PasswordPolicyEnforcer : IPasswordPolicyEnforcer
    {
        private readonly IPasswordPolicy _policy;
        private readonly IPasswordValidator _passwordValidator;

        public PasswordPolicyEnforcer(IPasswordPolicy policy, IPasswordValidator passwordValidator)
        {
            _policy = policy ?? throw new ArgumentNullException(nameof(policy));
            _passwordValidator = passwordValidator ?? throw new ArgumentNullException(nameof(passwordValidator));
        }

        public PasswordPolicyValidationResult ValidatePassword(string username, string password)
        {
            // With the policy disabled, Rating stays at its default value 0 (VeryWeak) even though
            // IsCompliant is true.
            if (!_policy.Enabled)
            {
                return new PasswordPolicyValidationResult
                {
                    IsCompliant = true,
                    ErrorCode = PasswordValidationErrorCode.NoError
                };
            }

            var validationResult = _passwordValidator.Validate(username, password);
            var isCompliant = IsPasswordCompliant(validationResult);

            return new PasswordPolicyValidationResult
            {
                IsCompliant = isCompliant,
                Rating = validationResult.Rating,
                ErrorCode = GetPasswordValidationErrorCode(validationResult, isCompliant)
            };
        }

        private static PasswordValidationErrorCode GetPasswordValidationErrorCode(PasswordValidationResult validationResult, bool isCompliant)
        {
            // IsCompliant depends only on the rating, so a result can be compliant yet still carry
            // a validator error such as PasswordTooShort.
            if (validationResult.ErrorCode != PasswordValidationErrorCode.NoError)
            {
                return validationResult.ErrorCode;
            }

            return isCompliant ? PasswordValidationErrorCode.NoError : PasswordValidationErrorCode.PasswordNotStrongEnough;
        }

        // With the policy enabled, only medium and higher rated passwords are allowed
        private static bool IsPasswordCompliant(PasswordValidationResult validationResult)
        {
            // The comparison uses the numeric values, so Invalid (-1), VeryWeak (0) and Weak (1)
            // fail, and Medium (2), Strong and VeryStrong pass.
            return (int)validationResult.Rating >= (int)PasswordRating.Medium;
        }
    }
}
