using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IDownloadService; dispose it to close the connection.
    /// </summary>
    public interface IDownloadServiceProxy : IDownloadService, IDisposable
    {
    }
}
