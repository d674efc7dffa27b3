using System;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// The scheduler holds no job with the given id.
    /// </summary>
    [Serializable]
    public class JobNotFoundException : Exception
    {
        public JobNotFoundException(Guid jobId)
            : base("Job " + jobId + " was not found.")
        {
            JobID = jobId;
        }

        public Guid JobID { get; private set; }
    }
}

namespace ValteMex.JobEngine.Scheduling
{
    /// <summary>
    /// The scheduler refused a scheduled job's settings.
    /// </summary>
    [Serializable]
    public class InvalidScheduledJobException : Exception
    {
        public InvalidScheduledJobException(string message)
            : base(message)
        {
        }
    }
}
