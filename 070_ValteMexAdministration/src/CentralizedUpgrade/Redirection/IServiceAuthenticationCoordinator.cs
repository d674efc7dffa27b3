/*
 * Disables or enables authentication for SWA, and each call returns a bool.
 */
namespace ValteMex.Administration.CentralizedUpgrade.Redirection
{
    public interface IServiceAuthenticationCoordinator
    {
        bool DisableAuthenticationForSWA();

        bool EnableAuthenticationForSWA();
    }
}
