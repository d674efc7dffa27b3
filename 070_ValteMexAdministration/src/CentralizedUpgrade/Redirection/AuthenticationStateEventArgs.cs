using System;

namespace ValteMex.Administration.CentralizedUpgrade.Redirection
{
    public class AuthenticationStateEventArgs : EventArgs
    {
        public AuthenticationStateEventArgs(bool authenticationEnabled)
        {
            AuthenticationEnabled = authenticationEnabled;
        }

        public bool AuthenticationEnabled { get; }
    }
}
