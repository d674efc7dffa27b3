using System;
using ValteMex.Administration.Contract.AdminService.WCF;

namespace ValteMex.Administration.Contract.WCF
{
    /// <summary>
    /// Client channel to IAdminServiceManagerService; dispose it to close the connection.
    /// </summary>
    public interface IAdminServiceManagerServiceProxy : IAdminServiceManagerService, IDisposable
    {
    }
}
