using System;
using ValteMex.JobEngine.Streaming;
using System.Threading;
using System.Data.Common;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// All background jobs should derive from this base class.
    /// </summary>
    public abstract class Job : IJob
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Job"/> class.
        /// </summary>
        /// <param name="jobConfiguration">Deserialized job configuration.</param>
        public Job(JobDescription jobConfiguration)
        {
            // The configuration is required because derived jobs read it through Configuration.
            if (jobConfiguration == null)
            {
                throw new ArgumentNullException("jobConfiguration");
            }

            this.jobConfiguration = jobConfiguration;
        }

        /// <summary>
        /// Job execution entry point. 
        /// </summary>
        public abstract void Execute(IJobResultStorage output);

        /// <summary>
        /// Requests job cancellation.
        /// </summary>
        public virtual void Cancel()
        {
            // The event is manual-reset, so after Cancel every later wait on CancelEvent returns
            // immediately; it is never reset.
            this.cancel.Set();
        }

        /// <summary>
        /// Event that is signalled when cancellation is requested.
        /// </summary>
        protected WaitHandle CancelEvent
        {
            // Exposed only as a WaitHandle so derived jobs can wait on it but cannot set or reset
            // it.
            get
            {
                return this.cancel;
            }
        }

        /// <summary>
        /// Gets the configuration that passed to the job contructor.
        /// </summary>
        /// <value>Job configuration.</value>
        protected JobDescription Configuration
        {
            get
            {
                return this.jobConfiguration;
            }
        }

        private JobDescription jobConfiguration;
        private ManualResetEvent cancel = new ManualResetEvent(false);
    }
}
