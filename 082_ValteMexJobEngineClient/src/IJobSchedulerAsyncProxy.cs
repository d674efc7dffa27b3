/*
 * Task-based subset of the job scheduler operations, implemented by JobSchedulerProxy, which maps
 * each method onto a Begin/End pair of the remote contract; as an IDisposable, a proxy should be
 * disposed to release its ChannelProxy.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.JobEngine.Client
{
    public interface IJobSchedulerAsyncProxy : IDisposable
    {
        Task<Guid> AddJobAsync(ScheduledJob jobConfiguration, CancellationToken cancellationToken = default);
        Task RemoveJobAsync(Guid jobId, CancellationToken cancellationToken = default);
        Task RemoveJobsAsync(Guid[] jobIds, CancellationToken cancellationToken = default);
        /// <summary>
        /// executeImmediately is passed unchanged to the remote UpdateJob.
        /// </summary>
        Task UpdateJobAsync(Guid jobId, ScheduledJob job, bool executeImmediately, CancellationToken cancellationToken = default);
        Task ClearAsync(string productNamespace, CancellationToken cancellationToken = default);
        Task<string> GetPublicKeyAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// The Stream is read from a streamed reply of the binding built by BindingHelper.
        /// </summary>
        Task<Stream> GetJobResultStreamAsync(Guid jobId, string streamName, CancellationToken cancellationToken = default);
        Task DeleteJobResultAsync(Guid jobId, CancellationToken cancellationToken = default);
        Task CancelJobAsync(Guid jobId, CancellationToken cancellationToken = default);
    }
}
