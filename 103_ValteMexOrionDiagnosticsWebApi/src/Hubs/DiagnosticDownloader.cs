/*
 * Downloads finished diagnostics archives from Orion servers on a background thread that the
 * constructor starts. Queue adds a request stamped with the current UTC time. The thread takes one
 * request per loop, asks the server's proxy for file info, checks free space on the target drive,
 * downloads the file and reports each stage through the reporter. A failed attempt goes back to
 * the end of the queue until its retry limit is passed. Stop only sets a flag, and the thread ends
 * after its current sleep.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Orion.Diagnostics.WebApi.Models;
using ValteMex.Orion.Diagnostics.WebApi.Services;

namespace ValteMex.Orion.Diagnostics.WebApi.Hubs
{
    public class DiagnosticDownloader : IDiagnosticDownloader
    {
        /// <summary>
        /// One queued download. Retries counts failed attempts, and DiagnosticsCreated, set at
        /// queue time, dates both the file name and the reports.
        /// </summary>
        private class DownloadInfo
        {
            public DiagnosticsObject DiagnosticsObject;
            public int Retries;
            public RunDiagnosticsParameters Parameters;
            public DateTime DiagnosticsCreated;
        }

        /// <summary>
        /// Attempts allowed after the first: a request is reported as a download error on its sixth
        /// failure.
        /// </summary>
        private const int RetryCount = 5;

        private readonly ILogger log;
        private readonly int sleepInterval;
        private readonly DiagnosticsProxyFactory diagFactory;
        private readonly IDiagnosticsReporter reporter;
        private bool isStopped;
        
        private readonly ConcurrentQueue<DownloadInfo> diagObjects = new ConcurrentQueue<DownloadInfo>();
        
        public DiagnosticDownloader(DiagnosticsProxyFactory diagFactory, IDiagnosticsReporter reporter, Func<Type, ILogger> loggerFactory, int sleepInterval)
        {
            this.log = loggerFactory(GetType());
            this.reporter = reporter;
             this.diagFactory = diagFactory;
            this.sleepInterval = sleepInterval;

            // A background thread, so it does not keep the process alive; it loops until Stop.
            var thread = new Thread(Start) {IsBackground = true};
            thread.Start();
        }

        public void Stop()
        {
            this.isStopped = true;
        }

        /// <summary>
        /// Sleeps sleepInterval after every pass, even after a successful download, so at most one
        /// request is handled per interval. On each failure Retries goes up by one: at values 1 to
        /// 5 the request is re-queued, and at 6 DownloadError is reported and the request is
        /// dropped.
        /// </summary>
        private void Start()
        {
            while (!isStopped)
            {
                DownloadInfo info;
                if (this.diagObjects.TryDequeue(out info))
                {
                    try
                    {
                        this.TryDownload(info);
                    }
                    catch (Exception ex)
                    {
                        info.Retries++;
                        if (info.Retries > RetryCount)
                        {
                            this.reporter.ReportStatus(info.DiagnosticsObject, DiagnosticsRunStatus.DownloadError);
                        }
                        else
                        {
                            this.diagObjects.Enqueue(info);
                        }

                        this.log.Error("Start error:", ex);
                    }
                }

                Thread.Sleep(this.sleepInterval);
            }
        }

        /// <summary>
        /// When the server returns no file info, the request is dropped with no report and no
        /// retry. Otherwise Downloading is reported before the space check, so a full drive shows
        /// Downloading followed by DownloadErrorNoSpace.
        /// </summary>
        private void TryDownload(DownloadInfo info)
        {
            var diagObject = info.DiagnosticsObject;
            var proxy = diagFactory.Get(diagObject.OrionServer);
            var fileInfo = proxy.GetFileInfo(info.DiagnosticsObject.CurrentResult.Token);
            if (fileInfo == null)
            {
                return;
            }

            var created = info.DiagnosticsCreated;
            // The name holds the queue-time UTC stamp as yyyyMMdd-HHmmss, the short server type
            // and the object name; for a main poller named Core it reads "SWDiagnostics <stamp>
            // Main Core.zip".
            var fileName = string.Format("SWDiagnostics {0:yyyyMMdd-HHmmss} {1} {2}.zip", created, GetDesktopStyleServerType(diagObject.Type), diagObject.Name);
            var pathTo = Path.Combine(info.Parameters.SaveFolder, fileName);
            this.ReportDownload(DiagnosticsRunStatus.Downloading, info, fileName, fileInfo, pathTo);

            if (!CheckFreeSpace(pathTo, fileInfo.Length))
            {
                this.ReportDownload(DiagnosticsRunStatus.DownloadErrorNoSpace, info, fileName, fileInfo, pathTo);
                return;    
            }

            proxy.DownloadFile(info.DiagnosticsObject.CurrentResult.Token, pathTo);
            this.ReportDownload(DiagnosticsRunStatus.Downloaded, info, fileName, fileInfo, pathTo);
        }

        /// <summary>
        /// Matches the path root against local drive names, so C:\Data\x.zip checks drive C:\. No
        /// matching drive, as with a network share root, or any exception lets the download
        /// proceed. A matching drive that is not ready returns false. The check needs strictly more
        /// free bytes than the file size.
        /// </summary>
        private bool CheckFreeSpace(string pathTo, long fileSize)
        {
            try
            {
                string driveName = Path.GetPathRoot(pathTo);
                var cDrive = DriveInfo.GetDrives().FirstOrDefault(d => d.Name == driveName);
                if (cDrive != null && cDrive.IsReady)
                    return cDrive.TotalFreeSpace > fileSize;

                if (cDrive == null) // cannot determine free space for this drive
                    return true;

            }
            catch (Exception ex)
            {
                this.log.Error(string.Format("Cannot retrieve free space information: {0}", ex));
                return true; // allow to proceed
            }

            return false;
        }

        /// <summary>
        /// Maps object types to the short labels used in file names. Any other type gives an empty
        /// label, which leaves two spaces in the name.
        /// </summary>
        private string GetDesktopStyleServerType(DiagnosticsObjectType diagObjectType)
        {
            switch (diagObjectType)
            {
                case DiagnosticsObjectType.MainPoller: return "Main";
                case DiagnosticsObjectType.AdditionalWebsite: return "Web";
                case DiagnosticsObjectType.AdditionalPoller: 
                case DiagnosticsObjectType.FreePoller: return "Poller";
                case DiagnosticsObjectType.Node: return "Node";
                default: return string.Empty;
            }
        }

        private void ReportDownload(DiagnosticsRunStatus status, DownloadInfo info, string fileName, RemoteFileInfo fileInfo, string pathTo)
        {
            this.reporter.ReportDownload(info.DiagnosticsObject, status, fileName, pathTo, fileInfo.Length, info.DiagnosticsCreated);
        }

        /// <summary>
        /// The concurrent queue lets callers add requests while the worker thread dequeues them;
        /// Retries starts at zero.
        /// </summary>
        public void Queue(DiagnosticsObject diagnosticsObject, RunDiagnosticsParameters parameters)
        {
            this.diagObjects.Enqueue(new DownloadInfo
            {
                DiagnosticsObject = diagnosticsObject,
                Parameters = parameters,
                DiagnosticsCreated = DateTime.UtcNow
            });
        }
    }
}
