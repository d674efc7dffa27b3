using System;
using Microsoft.Owin;

namespace ValteMex.Administration.CentralizedUpgrade.Redirection
{
    /// <summary>
    /// Whether the web host asks for the Orion sign-in cookie; on until the centralized upgrade
    /// turns it off, when the main poller (which validates the cookie) has its files and goes into
    /// its upgrade.
    /// </summary>
    public class CentralizedUpgradeAuthenticationState : ICentralizedUpgradeAuthenticationState
    {
        private readonly object stateLock = new object();
        private bool authenticationEnabled = true;

        public event EventHandler<AuthenticationStateEventArgs> AuthenticationStateChanged;

        public bool AuthenticationEnabled
        {
            get
            {
                lock (stateLock)
                {
                    return authenticationEnabled;
                }
            }
            set
            {
                lock (stateLock)
                {
                    if (authenticationEnabled == value)
                    {
                        return;
                    }

                    authenticationEnabled = value;
                }

                AuthenticationStateChanged?.Invoke(this, new AuthenticationStateEventArgs(value));
            }
        }

        /// <summary>
        /// No request is exempt while authentication is on.
        /// </summary>
        public bool IsEnabledForRequest(IOwinRequest contextRequest)
        {
            return !AuthenticationEnabled;
        }
    }
}
