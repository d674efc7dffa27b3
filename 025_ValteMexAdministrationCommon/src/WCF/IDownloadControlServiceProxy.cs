using System;
using ValteMex.Administration.Common.AdminService.WCF;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IDownloadControlService; dispose it to close the connection.
    /// </summary>
    public interface IDownloadControlServiceProxy : IDownloadControlService, IDisposable
    {
    }
}
