/*
 * Rates a candidate password. Lengths outside the policy bounds are rejected before any scoring.
 * Otherwise zxcvbn scores the password against the policy's common strings plus the username, and
 * that score becomes the rating. Every outcome is logged.
 */
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    internal class PasswordEntropyValidator: IPasswordValidator
    {
        static readonly Log log = new Log();

        public PasswordValidationResult Validate(string username, string password)
        {
            // A null password counts as too short. With the minimum of 8, a 7-character password
            // stops here and is never scored.
            if (password == null || password.Length < PasswordPolicyConstants.PasswordMinLength)
            {
                log.DebugFormat("Password is too short.");
                return new PasswordValidationResult
                {
                    Rating = PasswordRating.Invalid,
                    ErrorCode = PasswordValidationErrorCode.PasswordTooShort
                };
            }

			if (password.Length > PasswordPolicyConstants.PasswordMaxLength)
            {
                log.Debug("Password is too long.");
                return new PasswordValidationResult
                {
                    Rating = PasswordRating.Invalid,
                    ErrorCode = PasswordValidationErrorCode.PasswordTooLong
                };
            }

            // The shared constant list is copied, so adding the username leaves it unchanged for
            // later calls.
            var userNameAndCommonStringsOrNumbers = new List<string>(PasswordPolicyConstants.PasswordCommonStrings)
            {
                username
            };
            
            var result = Zxcvbn.Core.EvaluatePassword(password, userNameAndCommonStringsOrNumbers);
            if (result == null)
            {
                log.Error("Password evaulation failed. Result can not be null.");
                // ErrorCode keeps its default here, so callers must check Rating to detect this
                // failure.
                return new PasswordValidationResult
                {
                    Rating = PasswordRating.Invalid
                };
            }
            log.DebugFormat("Password rating: {0}", result.Score);
            // The score is cast directly, so PasswordRating values must line up numerically with
            // zxcvbn scores.
            return new PasswordValidationResult
            {
                Rating = (PasswordRating)result.Score,
                ErrorCode = PasswordValidationErrorCode.NoError
            };
        }
    }
}
