using System;
using ValteMex.Administration.Common.AdminService.WCF;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IDownloadStatusReportService; dispose it to close the connection.
    /// </summary>
    public interface IDownloadStatusReportServiceProxy : IDownloadStatusReportService, IDisposable
    {
    }
}
