/*
 * Contract answering whether the user is a local administrator or a domain account.
 */
namespace ValteMex.Administration.Common.Installer
{
    public interface IUserPermissionsProvider
    {
        bool IsUserLocalAdmin();
        bool IsUserDomainAccount();
    }
}
