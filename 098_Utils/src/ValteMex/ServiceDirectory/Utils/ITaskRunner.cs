/*
 * Contract for running asynchronous work that receives a token cancelled on disposal, optionally
 * turning that cancellation into a fallback result, and for awaiting all work still running.
 */
namespace ValteMex.ServiceDirectory.Utils
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public interface ITaskRunner
    {
        Task Run(Func<CancellationToken, Task> task);
        Task<TResult> Run<TResult>(Func<CancellationToken, Task<TResult>> task, Func<TResult> returnValueFactoryWhenCancelledOnDispose = null);
        Task WaitForTasksCompletedAsync();

        CancellationToken DisposeCancellationToken
        {
            get;
        }
    }
}
