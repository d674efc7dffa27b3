using System;
using ValteMex.Administration.Contract.AdminService.WCF;

namespace ValteMex.Administration.Contract.WCF
{
    /// <summary>
    /// Client channel to IRegistrationService; dispose it to close the connection.
    /// </summary>
    public interface IRegistrationServiceProxy : IRegistrationService, IDisposable
    {
    }
}
