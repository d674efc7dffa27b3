/*
 * Adapts delegates that take no token, or that are synchronous, to the two ITaskRunner.Run
 * methods. Synchronous delegates are called inside the runner's work, and their result is wrapped
 * in an already completed task. Overloads without a result return Task.FromResult(false), which
 * serves as a plain Task.
 */
namespace ValteMex.ServiceDirectory.Utils
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public static class TaskRunnerExtensions
    {
        public static Task Run(
            this ITaskRunner taskRunner,
            Func<Task> task)
        {
            // The adapter drops the token, so such work learns of disposal only through the
            // runner's own checks.
            return taskRunner.Run(_ => task());
        }

        public static Task<TResult> Run<TResult>(
            this ITaskRunner taskRunner,
            Func<Task<TResult>> task,
            Func<TResult> returnValueFactoryWhenCancelledOnDispose = null)
        {
            return taskRunner.Run(_ => task(), returnValueFactoryWhenCancelledOnDispose);
        }

        public static Task Run(
            this ITaskRunner taskRunner,
            Action action)
        {
            return taskRunner.Run(
                _ =>
                {
                    // Called inside the runner's delegate, so with TaskRunner it runs on the pool,
                    // and an exception it throws faults the returned task.
                    action();
                    return Task.FromResult(false);
                });
        }

        public static Task<TResult> Run<TResult>(
            this ITaskRunner taskRunner,
            Func<TResult> function,
            Func<TResult> returnValueFactoryWhenCancelledOnDispose = null)
        {
            return taskRunner.Run(_ => Task.FromResult(function()), returnValueFactoryWhenCancelledOnDispose);
        }

        public static Task Run(
            this ITaskRunner taskRunner,
            Action<CancellationToken> action)
        {
            return taskRunner.Run(cancellationToken =>
                                  {
                                      action(cancellationToken);
                                      return Task.FromResult(false);
                                  });
        }

        public static Task<TResult> Run<TResult>(
            this ITaskRunner taskRunner,
            Func<CancellationToken, TResult> function)
        {
            // No fallback factory is passed, so with TaskRunner a cancellation on dispose leaves
            // the result task cancelled.
            return taskRunner.Run(cancellationToken => Task.FromResult(function(cancellationToken)));
        }
    }
}
