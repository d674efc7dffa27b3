/*
 * Calls a supplied action again and again on a dedicated MTA thread until FreeResources stops it,
 * then runs a cleanup action. Stopping sets the shared _func field to null, and the loop rereads
 * that field before each call. FreeResources waits up to one second for the thread to end and
 * aborts it if it is still running. The second overload also cancels a token first, giving the
 * running call a way to return.
 */
using System;
using System.Threading;
using log4net;

namespace ValteMex.SyslogServer.Engine.Implementation
{
    internal class WatcherThread
    {
        private Action _func;
        private Action _cleanup;
        private readonly ILog logger = LogManager.GetLogger(typeof(WatcherThread));

        private bool isCleanedUp = false;
        public WatcherThread(Action func, Action cleanup)
        {
            _func = func;
            _cleanup = cleanup;
            watcher = new Thread(() =>
            {
                logger.Info("started for " + this.GetHashCode());
                Action func;
                // Volatile.Read makes the null written by FreeResources visible here. A call
                // already in progress is not interrupted; only the next call is skipped.
                while ((func = Volatile.Read(ref _func)) != null)
                {
                    func();
                }
                logger.Info("stopped for " + this.GetHashCode());
            });
            watcher.SetApartmentState(ApartmentState.MTA);
            watcher.Start();
        }

        private Thread watcher;
        public void FreeResources()
        {
            // The flag is checked again inside the lock, so two concurrent callers cannot run the
            // shutdown at once; after a shutdown has completed, later calls do nothing.
            if (this.isCleanedUp == false)
            {
                lock (this)
                {
                    if (this.isCleanedUp == false)
                    {
                        logger.Info("Disposing for " + this.GetHashCode());
                        Interlocked.Exchange(ref _func, null);
                        logger.Info("Join watcher");
                        watcher.Join(1000);
                        logger.Info("watcher.IsAlive");
                        // Cleanup runs before Abort when the thread is still busy after a second,
                        // and in the else branch once the thread has ended, so it happens either
                        // way.
                        if (watcher.IsAlive)
                        {
                            _cleanup();
                            watcher.Abort();
                            logger.Info("watcher aborted");
                        }
                        else
                        {
                            _cleanup();
                        }
                        this.isCleanedUp = true;
                        logger.Info("Disposed for " + this.GetHashCode());
                    }
                }
            }
        }

        public void FreeResources(CancellationTokenSource tokenSource)
        {
            if (this.isCleanedUp == false)
            {
                lock (this)
                {
                    if (this.isCleanedUp == false)
                    {
                        logger.Info("Disposing for " + this.GetHashCode());
                        Interlocked.Exchange(ref _func, null);
                        // A null token is allowed and only skips cancellation, so this overload
                        // then acts like the parameterless one apart from one extra log line.
                        if (tokenSource != null)
                        {
                            logger.Info("throwing cancellation");
                            tokenSource.Cancel();
                        }
                        logger.Info("Join watcher");
                        watcher.Join(1000);
                        logger.Info("watcher.IsAlive");
                        if (watcher.IsAlive)
                        {
                            _cleanup();
                            watcher.Abort();
                            logger.Info("watcher aborted");
                        }
                        else
                        {
                            _cleanup();
                        }

                        logger.Info("_cleanup completed");
                        this.isCleanedUp = true;
                        logger.Info("Disposed for " + this.GetHashCode());
                    }
                }
            }
        }
    }
}
