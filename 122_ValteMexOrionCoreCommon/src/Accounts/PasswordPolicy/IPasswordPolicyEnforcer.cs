/*
 * Contract for checking a username and password pair against the password policy.
 */
namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    public interface IPasswordPolicyEnforcer
    {
        PasswordPolicyValidationResult ValidatePassword(string username, string password);
    }
}
