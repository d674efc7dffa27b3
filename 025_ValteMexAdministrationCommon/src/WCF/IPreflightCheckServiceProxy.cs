using System;
using ValteMex.Administration.Common.AdminService.WCF;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IPreflightCheckService; dispose it to close the connection.
    /// </summary>
    public interface IPreflightCheckServiceProxy : IPreflightCheckService, IDisposable
    {
    }
}
