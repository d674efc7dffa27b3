namespace ValteMex.Administration.CentralizedUpgrade.Redirection
{
    /// <summary>
    /// Turns the web host's authentication on and off for the centralized upgrade.
    /// </summary>
    public class ServiceAuthenticationCoordinator : IServiceAuthenticationCoordinator
    {
        private readonly ICentralizedUpgradeAuthenticationState authenticationState;

        public ServiceAuthenticationCoordinator(ICentralizedUpgradeAuthenticationState authenticationState)
        {
            this.authenticationState = authenticationState;
        }

        public bool DisableAuthenticationForSWA()
        {
            authenticationState.AuthenticationEnabled = false;
            return true;
        }

        public bool EnableAuthenticationForSWA()
        {
            authenticationState.AuthenticationEnabled = true;
            return true;
        }
    }
}
