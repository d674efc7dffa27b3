using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using ValteMex.Administration.CentralizedUpgrade.Redirection;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.CentralizedUpgrade.WCF
{
    /// <summary>
    /// Keeps the sign-in tickets saved by the web downloader with their expiry; a ticket is valid
    /// until it expires. EnableAuthentication turns on the centralized upgrade authentication.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class AuthenticationService : IAuthenticationService
    {
        private readonly ConcurrentDictionary<string, DateTime> tickets = new ConcurrentDictionary<string, DateTime>();
        private readonly ICentralizedUpgradeAuthenticationState authenticationState;

        public AuthenticationService(ICentralizedUpgradeAuthenticationState authenticationState)
        {
            Require.NotNull(authenticationState, nameof(authenticationState));
            this.authenticationState = authenticationState;
        }

        public void SaveCookie(string ticketId, DateTime expiration)
        {
            Require.NotNull(ticketId, nameof(ticketId));
            tickets[ticketId] = expiration.ToUniversalTime();
        }

        public bool ValidateCookie(string ticketId)
        {
            if (ticketId == null || !tickets.TryGetValue(ticketId, out var expiration))
            {
                return false;
            }

            if (expiration > DateTime.UtcNow)
            {
                return true;
            }

            tickets.TryRemove(ticketId, out _);
            return false;
        }

        public bool EnableAuthentication()
        {
            authenticationState.AuthenticationEnabled = true;
            return authenticationState.AuthenticationEnabled;
        }
    }
}
