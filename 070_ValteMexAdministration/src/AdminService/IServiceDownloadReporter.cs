/*
 * Resets or publishes download progress. Publishing carries an executor Guid, the executor count
 * and an optional error report.
 */
using System;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.AdminService
{
    public interface IServiceDownloadReporter
    {
        void ResetDownloadProgress();

        void PublishDownloadProgress(Progress progress, Guid guid, int executorsCount, ErrorReport errorReport = null);
    }
}
