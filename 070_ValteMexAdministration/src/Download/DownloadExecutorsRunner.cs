/*
 * Runs executors one at a time, sends each executor's message stream into an observer from the
 * caller's factory, and waits for its last message before starting the next. Download progress is
 * reset before the run. An empty run still gives one completion notice. Cancellation is checked
 * between executors. Through a token registration it also sends a stop message to the observer of
 * the executor that is running. After the loop, a cancelled run sends an Abort message to a new
 * observer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.AdminService;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.Download
{
    public class DownloadExecutorsRunner : IDownloadExecutorsRunner
    {
        public DownloadExecutorsRunner(IServiceDownloadReporter downloadReporter, ILoggerFactory loggerFactory)
        {
            Require.NotNull(downloadReporter, "downloadReporter");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.downloadReporter = downloadReporter;
            this.logger = loggerFactory.Create(this);
        }

        public async Task ExecuteAsync(IEnumerable<IExecutor> executors, IDownloadObserverFactory downloadObserverFactory, CancellationToken cancellationToken)
        {
            logger.Debug("Download executors runner started");
            
            // Turned into an array once, so the count passed to every observer and the loop both
            // use the same executors.
            IExecutor[] executorList = executors.ToArrayIfNeeded();
            try
            {
                downloadReporter.ResetDownloadProgress();
                
                // With no executors the loop sends nothing, so this is the only place a completion
                // is signalled; the observer gets a fresh Guid and a count of 0.
                if (!executorList.Any())
                {
                    var observer = downloadObserverFactory.GetObserver(Guid.NewGuid(), executorList.Length);
                    observer.OnCompleted();
                }

                foreach (var executor in executorList)
                {
                    // Checked before each executor, so a cancellation that arrives while one
                    // executor runs stops the run with OperationCanceledException before the next
                    // one starts.
                    cancellationToken.ThrowIfCancellationRequested();
                    await ExecuteAsync(executor, downloadObserverFactory, executorList.Length, cancellationToken);
                }
            }
            finally
            {
                // Runs whether the loop ended normally, threw, or was cancelled; only a requested
                // cancellation sends Abort, and it goes to an observer with a new Guid rather than
                // to any executor's id.
                if (cancellationToken.IsCancellationRequested)
                {
                    logger.Debug("Sending event informing about download cancellation.");

                    var observer = downloadObserverFactory.GetObserver(Guid.NewGuid(), executorList.Length);
                    observer.OnNext(new InstallExecutorMessage()
                    {
                        EventType = InstallExecutorEventType.Abort,
                    });
                }

                logger.Debug("Download executors runner finished");
            }
        }

        /// <summary>
        /// Each executor gets its own observer keyed by its id, with the total step count for
        /// progress reporting.
        /// </summary>
        private async Task ExecuteAsync(IExecutor executor, IDownloadObserverFactory downloadObserverFactory, int executorsCount, CancellationToken cancellationToken)
        {
            // The executor id keys this executor's observer and tags its log lines.
            Guid currentExecutorUid = executor.GetId();

            var observer = downloadObserverFactory.GetObserver(currentExecutorUid, executorsCount);

            // If the token is cancelled while this executor runs, the callback sends
            // FileDownloadStopped with the installer name (null when Item is null) and disposes
            // the observer if it is disposable; disposing the registration stops it firing after
            // this executor ends.
            using (var cancellationTokenAction = cancellationToken.Register(() =>
            {
                logger.InfoFormat("Cancelling executor observer for {0}", currentExecutorUid);
                observer.OnNext(new InstallExecutorMessage
                {
                    EventType = InstallExecutorEventType.FileDownloadStopped,
                    Message = executor.Item?.InstallerName,
                });
                (observer as IDisposable)?.Dispose();
            }))
            {
                logger.Debug($"Subscribing to {executor.GetType().Name} {currentExecutorUid} events.");

                var messages = executor.Execute();
                // Subscribed before Connect so no early message is missed; the subscription is
                // disposed in every case so a failed or cancelled executor keeps no observer.
                using (messages.Subscribe(observer))
                {
                    try
                    {
                        // Connect starts the message flow; awaiting LastOrDefaultAsync finishes
                        // when the stream completes and rethrows an error raised by the stream.
                        messages.Connect();
                        await messages.LastOrDefaultAsync();
                    }
                    finally
                    {
                        logger.Debug($"{executor.GetType().Name} {currentExecutorUid} finished.");
                    }
                }
            }
        }

        private readonly IServiceDownloadReporter downloadReporter;

        private readonly ILogger logger;
    }
}
