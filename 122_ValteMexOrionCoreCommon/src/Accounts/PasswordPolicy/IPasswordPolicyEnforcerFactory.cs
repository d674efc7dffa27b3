/*
 * Contract for obtaining a password policy enforcer without naming its concrete type.
 */
namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    public interface IPasswordPolicyEnforcerFactory
    {
        IPasswordPolicyEnforcer Create();
    }
}
