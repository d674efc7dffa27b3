/*
 * Builds a new enforcer on each call, wiring OrionAccountPasswordPolicy to
 * PasswordEntropyValidator.
 */
namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    public class PasswordPolicyEnforcerFactory : IPasswordPolicyEnforcerFactory
    {
        public IPasswordPolicyEnforcer Create()
        {
            return new PasswordPolicyEnforcer(new OrionAccountPasswordPolicy(), new PasswordEntropyValidator());
        }
    }
}
