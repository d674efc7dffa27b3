/*
 * Exposes one switch telling whether password policy checks apply at all.
 */
namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    public interface IPasswordPolicy
    {
        bool Enabled { get; }
    }
}
