using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IUpdateStateService; dispose it to close the connection.
    /// </summary>
    public interface IUpdateStateServiceProxy : IUpdateStateService, IDisposable
    {
    }
}
