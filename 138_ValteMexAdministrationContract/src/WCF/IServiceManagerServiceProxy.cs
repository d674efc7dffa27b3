using System;
using ValteMex.Administration.Contract.ServiceManager.WCF;

namespace ValteMex.Administration.Contract.WCF
{
    /// <summary>
    /// Client channel to IServiceManagerService; dispose it to close the connection.
    /// </summary>
    public interface IServiceManagerServiceProxy : IServiceManagerService, IDisposable
    {
    }
}
