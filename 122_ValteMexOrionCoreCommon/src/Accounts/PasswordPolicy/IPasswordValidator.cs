/*
 * Internal contract that rates a password for a username and may report an error code.
 */
namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    internal interface IPasswordValidator
    {
        PasswordValidationResult Validate(string username, string password);
    }
}
