/*
 * Turns install-executor message streams into download progress reports. GetObserver builds a
 * Reactive Extensions observer whose three callbacks close over the executor id and task count.
 * Every path ends in IServiceDownloadReporter.PublishDownloadProgress with a Contract.Progress
 * and, for failures, an ErrorReport. Error, Abort and FilesInUse messages and stream errors
 * publish 0 percent with a failed or aborted status, Progress messages publish the reported
 * percent as Running, and completion publishes 100 percent as Succeeded.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Download;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using System;
using System.Linq;
using System.Reactive;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.AdminService
{
    public class DownloadObserverFactory : IDownloadObserverFactory
    {
        private readonly IServiceDownloadReporter serviceDownloadReporter;
        private readonly ILogger logger;

        public DownloadObserverFactory(
            IServiceDownloadReporter serviceDownloadReporter,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(serviceDownloadReporter, nameof(serviceDownloadReporter));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.serviceDownloadReporter = serviceDownloadReporter;
            this.logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// tasksCount is forwarded unchanged as executorsCount to every report, and executorId
        /// becomes observerGuid in the handlers.
        /// </summary>
        public IObserver<InstallExecutorMessage> GetObserver(Guid executorId, int tasksCount)
        {
            return Observer.Create<InstallExecutorMessage>(
                m => OnNextMessage(m, executorId, tasksCount),
                e => OnError(e, executorId, tasksCount),
                () => OnCompleted(executorId, tasksCount));
        }

        private void OnNextMessage(InstallExecutorMessage messageEvent, Guid observerGuid, int executorsCount)
        {
            logger.Trace($"{observerGuid} Executor message: {messageEvent.EventType} {messageEvent.Message}");
            // Message types other than the four below are only traced and produce no report.
            switch (messageEvent.EventType)
            {
                case InstallExecutorEventType.Error:
                    HandleError(messageEvent, observerGuid, executorsCount);
                    break;
                case InstallExecutorEventType.Progress:
                    OnProgress(messageEvent, observerGuid, executorsCount);
                    break;
                case InstallExecutorEventType.Abort:
                    OnAbort(messageEvent, observerGuid, executorsCount);
                    break;
                case InstallExecutorEventType.FilesInUse:
                    OnFileInUse(messageEvent, observerGuid, executorsCount);
                    break;
            }
        }

        /// <summary>
        /// Rx calls this or OnError once at the end of a stream, not both, so a stream yields at
        /// most one final Succeeded or Failed report from these two paths.
        /// </summary>
        private void OnCompleted(Guid observerGuid, int executorsCount)
        {
            logger.Debug($"{observerGuid} Executor message: Success Download completed");
            var progress = new Contract.Progress
            {
                Message = "Download completed",
                Percent = 100,
                Status = Contract.ProgressStatus.Succeeded
            };
            serviceDownloadReporter.PublishDownloadProgress(progress, observerGuid, executorsCount);
        }

        private void OnFileInUse(InstallExecutorMessage fileInUseEvent, Guid observerGuid, int executorsCount)
        {
            // A missing "filesinuse" argument yields null and nothing is published; a value of
            // another type makes the cast throw InvalidCastException.
            var fileInUse = fileInUseEvent.Arguments.TryGetValue("filesinuse", out var arg)
                ? (FilesInUseEventArgs)arg
                : null;
            // An empty list is treated like a missing one. With files a.dll and b.exe, Message
            // becomes "a.dll,b.exe" and the error text ends "Files: a.dll,b.exe".
            if (fileInUse?.FilesInUse != null && fileInUse.FilesInUse.Any())
            {
                var progress = new Contract.Progress
                {
                    Message = string.Join(",", fileInUse.FilesInUse.ToArray()),
                    Percent = 00,
                    Status = Contract.ProgressStatus.Failed
                };
                var error = new ErrorReport()
                {
                    ErrorMessage = "Some files are used by another process. Files: " + progress.Message
                };
                serviceDownloadReporter.PublishDownloadProgress(progress, observerGuid, executorsCount, error);
            }
        }

        private void OnProgress(InstallExecutorMessage progressEvent, Guid observerGuid, int executorsCount)
        {
            var progressValue = 0;
            // Missing arguments fall back to 0 percent and a null speed; the casts throw if the
            // stored values are not an int and a string.
            if (progressEvent.Arguments.TryGetValue("progress", out var arg))
                progressValue = (int)arg;

            string speedValue = null;
            if (progressEvent.Arguments.TryGetValue("speed", out arg))
                speedValue = (string)arg;

            var progress = new Contract.Progress
            {
                Message = progressEvent.Message,
                Status = Contract.ProgressStatus.Running,
                Percent = progressValue,
                DownloadSpeed = speedValue
            };
            serviceDownloadReporter.PublishDownloadProgress(progress, observerGuid, executorsCount);
        }

        private void OnAbort(InstallExecutorMessage abortEvent, Guid observerGuid, int executorsCount)
        {
            logger.DebugFormat($"{observerGuid} {abortEvent.ExecutorType} aborted installation");
            ReportStatus(abortEvent.Message, observerGuid, executorsCount, Contract.ProgressStatus.Aborted);
        }

        private void HandleError(InstallExecutorMessage errorEvent, Guid observerGuid, int executorsCount)
        {
            logger.Error($"{observerGuid} {errorEvent.ExecutorType} error");
            var errorReport = new ErrorReport()
            {
                ErrorMessage = errorEvent.Message
            };
            ReportStatus(errorEvent.Message, observerGuid, executorsCount, Contract.ProgressStatus.Failed, errorReport);
        }

        /// <summary>
        /// Handles the stream's own OnError, unlike HandleError, which handles an Error message;
        /// here the ErrorReport is built from the exception itself.
        /// </summary>
        private void OnError(Exception exception, Guid observerGuid, int executorsCount)
        {
            logger.Error($"{observerGuid} Download error", exception);
            var errorReport = new ErrorReport(exception);
            ReportStatus(exception.Message, observerGuid, executorsCount, Contract.ProgressStatus.Failed, errorReport);
        }

        /// <summary>
        /// Shared by the abort and error paths, always with 0 percent; errorReport stays null for
        /// an abort.
        /// </summary>
        private void ReportStatus(
            string message,
            Guid observerGuid,
            int executorsCount,
            Contract.ProgressStatus progressStatus,
            ErrorReport errorReport = null)
        {
            var progress = new Contract.Progress
            {
                Message = message,
                Percent = 0,
                Status = progressStatus
            };
            serviceDownloadReporter.PublishDownloadProgress(progress, observerGuid, executorsCount, errorReport);
        }
    }
}
