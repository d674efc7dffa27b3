using System;

namespace ValteMex.JobEngine.Client
{
    /// <summary>
    /// Synchronous scheduler calls through a pooled channel; the caller disposes the proxy.
    /// </summary>
    public interface IJobSchedulerProxy : IJobScheduler, IDisposable
    {
    }

    /// <summary>
    /// Both the synchronous and the task-based scheduler calls.
    /// </summary>
    public interface IJobSchedulerWithAsyncProxy : IJobSchedulerProxy, IJobSchedulerAsyncProxy
    {
    }
}
