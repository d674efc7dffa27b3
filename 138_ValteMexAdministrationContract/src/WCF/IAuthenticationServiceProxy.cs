using System;
using ValteMex.Administration.Contract.AdminService.WCF;

namespace ValteMex.Administration.Contract.WCF
{
    /// <summary>
    /// Client channel to IAuthenticationService; dispose it to close the connection.
    /// </summary>
    public interface IAuthenticationServiceProxy : IAuthenticationService, IDisposable
    {
    }
}
