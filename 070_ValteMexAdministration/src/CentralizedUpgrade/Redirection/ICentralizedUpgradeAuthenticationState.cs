/*
 * Holds whether authentication is enabled, raises an event when that state changes, and decides
 * for each OWIN request whether it applies.
 */
using System;
using Microsoft.Owin;

namespace ValteMex.Administration.CentralizedUpgrade.Redirection
{
    public interface ICentralizedUpgradeAuthenticationState
    {
        bool AuthenticationEnabled { get; set; }

        event EventHandler<AuthenticationStateEventArgs> AuthenticationStateChanged;

        bool IsEnabledForRequest(IOwinRequest contextRequest);
    }
}
