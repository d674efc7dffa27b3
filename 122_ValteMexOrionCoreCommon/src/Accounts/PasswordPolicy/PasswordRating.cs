/*
 * Orders password strength numerically; the enforcer compares these values, so their order
 * matters.
 */
namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    public enum PasswordRating
    {
        Invalid = -1,
        VeryWeak = 0,
        Weak = 1,
        Medium = 2,
        Strong = 3,
        VeryStrong = 4
    }
}
