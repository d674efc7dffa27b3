/*
 * Runs asynchronous delegates on the thread pool, giving each the token of a source that Dispose
 * cancels, and counts the runs in progress. Run wraps the delegate so that cancellation from that
 * token ends quietly or yields a fallback value. RunInternal starts the wrapper and keeps the
 * count, and WaitForTasksCompletedAsync polls the count. Dispose cancels first, then blocks until
 * the count is zero.
 */
namespace ValteMex.ServiceDirectory.Utils
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public class TaskRunner : ITaskRunner, IDisposable
    {
        private readonly CancellationTokenSource disposeCancellation = new CancellationTokenSource();

        private bool isDisposed;
        private int trackedTaskCount;

        public void Dispose()
        {
            if (this.isDisposed)
            {
                return;
            }

            this.disposeCancellation.Cancel();

            this.WaitForTasksCompletedAsync().Wait(CancellationToken.None);
            this.disposeCancellation.Dispose();
            this.isDisposed = true;
        }

        public CancellationToken DisposeCancellationToken
        {
            get
            {
                if (this.isDisposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                return this.disposeCancellation.Token;
            }
        }

        public Task Run(Func<CancellationToken, Task> task)
        {
            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // While Dispose is still waiting this flag is false, so work submitted then is
            // accepted but stops at the token check below.
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            return this.RunInternal(
                async () =>
                {
                    try
                    {
                        this.disposeCancellation.Token.ThrowIfCancellationRequested();
                        await task(this.disposeCancellation.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException e) when (e.CancellationToken == this.disposeCancellation.Token)
                    {
                        // Don't do anything, just return
                    }
                });
        }

        public Task<TResult> Run<TResult>(Func<CancellationToken, Task<TResult>> task, Func<TResult> returnValueFactoryWhenCancelledOnDispose = null)
        {
            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            if (this.isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            return this.RunInternal(
                async () =>
                {
                    // Without a fallback factory the filter fails, so cancellation on dispose
                    // leaves the returned task cancelled. Cancellations from other tokens and
                    // other errors also reach the returned task.
                    try
                    {
                        CancellationToken cancellationToken = this.disposeCancellation.Token;
                        cancellationToken.ThrowIfCancellationRequested();
                        return await task(this.disposeCancellation.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException e) when (returnValueFactoryWhenCancelledOnDispose != null && e.CancellationToken == this.disposeCancellation.Token)
                    {
                        return returnValueFactoryWhenCancelledOnDispose();
                    }
                });
        }

        private TTask RunInternal<TTask>(Func<TTask> stubTaskFactory)
            where TTask : Task
        {
            var resultingTaskSource = new TaskCompletionSource<TTask>();
            // Incremented before the work is queued, so a wait that starts right after Run returns
            // already sees it.
            Interlocked.Increment(ref this.trackedTaskCount);
            Task.Run(
                async () =>
                {
                    try
                    {
                        // The factories passed in are async lambdas, so their errors are captured
                        // in stubTask rather than thrown here. The caller sees them through that
                        // same task, which is why this catch can drop them.
                        var stubTask = stubTaskFactory();
                        resultingTaskSource.SetResult(stubTask);
                        await stubTask.ConfigureAwait(false);
                    }
                    catch
                    {
                        // Ignore exceptions, since nobody will catch them outside
                    }
                    finally
                    {
                        Interlocked.Decrement(ref this.trackedTaskCount);
                    }
                },
                CancellationToken.None).Forget();

            // Blocks until the pool thread has called the factory, that is, until the delegate's
            // synchronous part up to its first incomplete await has run. It then returns that
            // delegate's own task.
            return resultingTaskSource.Task.Result;
        }

        public async Task WaitForTasksCompletedAsync()
        {
            // CompareExchange with equal values is an atomic read of the counter. Work started
            // during the wait is counted too, so this returns only when nothing is in flight.
            while (Interlocked.CompareExchange(ref trackedTaskCount, 0, 0) != 0)
            {
                await Task.Delay(100, CancellationToken.None);
            }
        }
    }
}
