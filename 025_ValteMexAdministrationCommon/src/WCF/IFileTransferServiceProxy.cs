using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IFileTransferService; dispose it to close the connection.
    /// </summary>
    public interface IFileTransferServiceProxy : IFileTransferService, IDisposable
    {
    }
}
