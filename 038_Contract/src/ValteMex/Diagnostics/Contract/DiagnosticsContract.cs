/*
 * Runs one diagnostics job at a time on a background thread that calls the engine proxy, which
 * writes a zip file and reports through a ProgressInfo shared across the domain boundary.
 * RunDiagnostics resets progress, picks the output path, marks the state Running, and starts the
 * worker thread and a repeating timer. The timer cancels the run with Timeout once the engine has
 * reported tasks but has not updated progress within the threshold. Cancellation stops the timer,
 * aborts and joins the thread, and disconnects progress. Dispose also unregisters the resolver,
 * unloads the engine domain and deletes the output file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace ValteMex.Diagnostics.Contract
{
    public sealed class DiagnosticsContract : IDiagnosticsContract, IDisposable
    {
        private readonly IDiagnosticLog log;
        public string EnginePath { get; set; }
        private string filePath;
        private ProgressInfo progress;
        private Thread currentThread;
        private ExecutionParameters executionParameters;
        private Timer timer;
        private TimeSpan timeoutCheckInterval = TimeSpan.FromSeconds(1);
        private TimeSpan timeoutThreshold = TimeSpan.FromHours(2);

        private readonly IInternalDiagnosticsContract proxy;
        private readonly AssemblyResolver resolver;
        private AppDomain domain;

        internal DiagnosticsContract(IInternalDiagnosticsContract proxy, AppDomain appDomain, AssemblyResolver resolver, IDiagnosticLog log)
        {
            this.log = log;
            this.proxy = proxy;
            this.resolver = resolver;
            domain = appDomain;
            progress = new ProgressInfo();
        }

        /// <summary>
        /// The threshold is read on every tick, so it applies to a running job; the interval is
        /// read only when RunDiagnostics creates the timer.
        /// </summary>
        public void SetTimeoutParameters(TimeSpan checkInterval, TimeSpan threshold)
        {
            timeoutThreshold = threshold;
            timeoutCheckInterval = checkInterval;
        }

        public void RunDiagnostics(ExecutionParameters p)
        {
            bool alreadyRunning = false;
            try
            {
                // A second start while Running is rejected. alreadyRunning stops the catch from
                // marking the live run as Error, and the call logs instead of throwing.
                if (progress.State == DiagnosticsState.Running)
                {
                    alreadyRunning = true;
                    throw new InvalidOperationException("Diagnostics has already been started");
                }

                // The old progress object is disconnected before being replaced, so remote
                // references to the previous run's progress stop working.
                RemotingServices.Disconnect(progress);
                progress = new ProgressInfo();
                executionParameters = p;

                filePath = string.IsNullOrEmpty(executionParameters.ZipFilePath)
                    ? CreateRandomFilePath()
                    : executionParameters.ZipFilePath;

                log.DebugFormat("Diagnostics will be generated to {0}, ignoring log files older than {1} days.", filePath, executionParameters.IgnoreFilesOlderThanDays);
                
                // Running is set before the thread starts, so an engine that finishes quickly
                // cannot have its Finished state overwritten by this line.
                progress.State = DiagnosticsState.Running;
                currentThread = new Thread(StartDiagnostics) { IsBackground = true };
                currentThread.Start();
                
                // Interval in milliseconds; the default one-second check gives 1000.
                timer = new Timer(timeoutCheckInterval.TotalMilliseconds ) { AutoReset = true };
                timer.Elapsed += TimerElapsed;
                timer.Enabled = true;
            }
            catch (Exception exception)
            {
                if (!alreadyRunning && progress.State != DiagnosticsState.Timeout)
                {
                    progress.State = DiagnosticsState.Error;
                }
                log.Error(exception);
            }
        }

        private void StartDiagnostics()
        {
            try
            {
                // Blocks this background thread until the engine returns; Finished is set only
                // when no exception occurs.
                proxy.RunDiagnostics(EnginePath, filePath, progress, executionParameters);
                progress.State = DiagnosticsState.Finished;
            }
            catch (ThreadAbortException)
            {
                // The abort comes from Cancel; CancelDiagnostics sets the final state afterwards,
                // while Dispose leaves it as it was.
                log.Debug("StartDiagnostics: Thread was aborted");
            }
            catch(Exception exception)
            {
                // Keeps Timeout when the engine throws after the timer has already cancelled the
                // run.
                if (progress.State != DiagnosticsState.Timeout)
                {
                    progress.State = DiagnosticsState.Error;
                }
                log.Error(exception);
            }
        }

        public void CancelDiagnostics(DiagnosticsState reason)
        {
            // Only a running job is cancelled. The state becomes the given reason, and Cleanup
            // deletes any partial zip, so GetDiagnosticsResult returns null afterwards.
            if (progress.State == DiagnosticsState.Running)
            {
                Cancel("CancelDiagnostics is called");
                progress.State = reason;
                Cleanup();
            }
        }

        public ProgressInfo GetProgress()
        {
            return progress;
        }

        public string GetDiagnosticsResult()
        {
            // Returns the path chosen at start, even before the file exists, and null after
            // Cleanup or Dispose.
            return filePath;
        }

        public List<DataCollectionOption> GetDataCollectionOptions()
        {
            try
            {
                return proxy.GetDataCollectionOptions(EnginePath);
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }
            // Engine failures are logged and reported to the caller as null.
            return null;
        }

        #region Cleanup

        public void Cleanup()
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }
            filePath = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~DiagnosticsContract()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only an explicit Dispose aborts the thread and unloads the domain. The finalizer path
        /// only tries to delete the output file and ignores failures.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Cancel("Dispose called");

                if (domain != null)
                {
                    resolver?.UnregisterResolver();
                    AppDomain.Unload(domain);
                    domain = null;
                }
            }

            if (filePath != null)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    // cleanup
                }
                filePath = null;
            }
        }

        #endregion

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Time is not counted until the engine sets TotalTaskCount above zero. Example:
                // with a two-hour threshold and LastUpdateDate at 10:00, a tick at 12:00:01
                // cancels with Timeout. Once the state leaves Running, the timer is switched off.
                if (progress.TotalTaskCount > 0)
                {
                    if (progress.State == DiagnosticsState.Running)
                    {
                        if (DateTime.Now - progress.LastUpdateDate > timeoutThreshold)
                        {
                            CancelDiagnostics(DiagnosticsState.Timeout);
                        }
                    }
                    else
                    {
                        timer.Enabled = false;
                    }
                }
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }
        }

        /// <summary>
        /// The timer is detached first so no further tick starts another cancel during the abort.
        /// Join waits for the thread to exit before progress is disconnected.
        /// </summary>
        private void Cancel(string message)
        {
            if (timer != null)
            {
                timer.Elapsed -= TimerElapsed;
                timer.Dispose();
                timer = null;
            }

            if (currentThread != null && currentThread.IsAlive)
            {
                currentThread.Abort(message);
                currentThread.Join();
                currentThread = null;
            }

            RemotingServices.Disconnect(progress);
        }

        private static string CreateRandomFilePath()
        {
            // A GUID name in the temp folder keeps separate runs from sharing an output file.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".zip");
        }
    }
}
