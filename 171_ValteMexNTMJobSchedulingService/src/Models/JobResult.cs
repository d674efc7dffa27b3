namespace ValteMex.NTM.JobSchedulingService.Models
{
    using System;

    /// <summary>
    /// The job result.
    /// </summary>
    internal class JobResult
    {
        public JobResult(Guid jobId, byte[] serializedResult, DateTime creationDate)
        {
            this.CreationDate = creationDate;
            this.SerializedResult = serializedResult;
            this.JobId = jobId;
        }

        /// <summary>
        /// Gets the job id.
        /// </summary>
        public Guid JobId { get; private set; }

        /// <summary>
        /// Gets the serialized result
        /// </summary>
        public byte[] SerializedResult { get; private set; }

        /// <summary>
        /// Gets the creation date
        /// </summary>
        public DateTime CreationDate { get; private set; }
    }
}
