using System;
using ValteMex.Administration.Common.AdminService.WCF;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IConnectivityService; dispose it to close the connection.
    /// </summary>
    public interface IConnectivityServiceProxy : IConnectivityService, IDisposable
    {
    }
}
