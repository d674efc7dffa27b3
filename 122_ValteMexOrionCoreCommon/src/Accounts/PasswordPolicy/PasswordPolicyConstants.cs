using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    public static class PasswordPolicyConstants
    {
        public const int PasswordMinLength = 8;
        public const int PasswordMaxLength = 256;
        /// <summary>
        /// Validators may compare the rating against this threshold.
        /// </summary>
        public const PasswordRating MinPasswordRating = PasswordRating.Medium;

        // common password words that are too simple to be secure
        public static readonly IReadOnlyList<string> PasswordCommonStrings =
            new List<string>() {"Orion", "ValteMex", "valtemex123"};
    }
}
