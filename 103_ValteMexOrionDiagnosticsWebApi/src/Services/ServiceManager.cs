using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Orion.Diagnostics.WebApi.DataAccess;
using ValteMex.Orion.Diagnostics.WebApi.Hubs;
using ValteMex.Orion.Diagnostics.WebApi.Models;

namespace ValteMex.Orion.Diagnostics.WebApi.Services
{
    /// <summary>
    /// Runs diagnostics of the requested objects through a poller per run, tracks each object until
    /// its run ends, queues finished archives for download and pushes every change to the browsers.
    /// </summary>
    public class ServiceManager : IServiceManager, IDiagnosticsReporter
    {
        private const int DownloaderSleepInterval = 1000;

        private class TrackedRun
        {
            public DiagnosticsObject DiagnosticsObject;
            public DiagnosticPoller Poller;
            public RunDiagnosticsParameters Parameters;
        }

        private readonly ConcurrentDictionary<DiagnosticsObjectId, TrackedRun> runs = new ConcurrentDictionary<DiagnosticsObjectId, TrackedRun>();
        private readonly IDiagnosticsObjectsRepository repository;
        private readonly DiagnosticsProxyFactory diagFactory;
        private readonly IUpdateBroker updateBroker;
        private readonly Func<Type, ILogger> loggerFactory;
        private readonly IDiagnosticDownloader downloader;
        private readonly ILogger log;

        public ServiceManager(IDiagnosticsObjectsRepository repository, DiagnosticsProxyFactory diagFactory, IDiagnosticDownloaderFactory downloaderFactory,
            IUpdateBroker updateBroker, Func<Type, ILogger> loggerFactory)
        {
            this.repository = repository;
            this.diagFactory = diagFactory;
            this.updateBroker = updateBroker;
            this.loggerFactory = loggerFactory;
            this.log = loggerFactory(GetType());
            this.downloader = downloaderFactory.Create(this, DownloaderSleepInterval);
        }

        public IEnumerable<DiagnosticsResult> Run(RunDiagnosticsParameters p)
        {
            var diagObjects = repository.GetDiagnosticsObjectsByIds(p.DiagObjectIds).ToList();
            var byServers = diagObjects.GroupBy(o => o.OrionServer).ToDictionary(g => g.Key, g => g.ToList());
            var poller = new DiagnosticPoller(byServers, diagFactory, this, loggerFactory);

            foreach (var diagObject in diagObjects)
            {
                runs[diagObject.Id] = new TrackedRun { DiagnosticsObject = diagObject, Poller = poller, Parameters = p };
            }

            poller.Start(new ExecutionParameters
            {
                IgnoreFilesOlderThanDays = p.IgnoreFilesOlderThanDays,
                IncludedGroups = p.IncludedGroups,
                IncludedTasks = p.IncludedTasks
            });

            return diagObjects.Select(o => o.CurrentResult).ToList();
        }

        public void Cancel(DiagnosticsObjectId id)
        {
            if (!runs.TryGetValue(id, out var run))
            {
                log.Warn($"Cannot cancel not running diagnostics object with ID = {id}.");
                return;
            }

            run.Poller.Cancel(run.DiagnosticsObject);
        }

        public IEnumerable<DiagnosticsObject> GetCurrentState()
        {
            return runs.Values.Select(r => r.DiagnosticsObject).ToList();
        }

        public void ReportStatus(DiagnosticsObject diagObject, DiagnosticsRunStatus status)
        {
            Result(diagObject).Status = status;
            Report(diagObject);
        }

        public void ReportPoll(DiagnosticsObject diagObject, DiagnosticsRunStatus status, int totalTaskCount, int completedTaskCount)
        {
            var result = Result(diagObject);
            result.Status = status;
            result.TotalTaskCount = totalTaskCount;
            result.CompletedTaskCount = completedTaskCount;

            // The archive is ready on the server: fetch it into the run's save folder.
            if (status == DiagnosticsRunStatus.ArchiveCreated && runs.TryGetValue(diagObject.Id, out var run))
            {
                downloader.Queue(diagObject, run.Parameters);
            }

            Report(diagObject);
        }

        public void ReportDownload(DiagnosticsObject diagObject, DiagnosticsRunStatus status, string fileName, string filePath, long fileSize, DateTime fileCreated)
        {
            var result = Result(diagObject);
            result.Status = status;
            result.FileName = fileName;
            result.FilePath = filePath;
            result.FileSize = fileSize;
            result.FileCreated = fileCreated;
            Report(diagObject);
        }

        private static DiagnosticsResult Result(DiagnosticsObject diagObject)
        {
            return diagObject.CurrentResult ?? (diagObject.CurrentResult = new DiagnosticsResult(ExecutionToken.Error));
        }

        /// <summary>
        /// Pushes the change to the browsers; an object whose run has ended is no longer tracked.
        /// </summary>
        private void Report(DiagnosticsObject diagObject)
        {
            switch (diagObject.CurrentResult.Status)
            {
                case DiagnosticsRunStatus.Running:
                case DiagnosticsRunStatus.ArchiveCreated:
                case DiagnosticsRunStatus.Downloading:
                    break;
                default:
                    runs.TryRemove(diagObject.Id, out _);
                    break;
            }

            try
            {
                updateBroker.ReportProgress(diagObject);
            }
            catch (Exception ex)
            {
                log.Error($"Cannot report progress of diagnostics object with ID = {diagObject.Id}.", ex);
            }
        }
    }
}
