using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IRemoteServiceManagerService; dispose it to close the connection.
    /// </summary>
    public interface IRemoteServiceManagerServiceProxy : IRemoteServiceManagerService, IDisposable
    {
    }
}
