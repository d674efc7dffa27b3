using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Represents information about a finished job.
    /// </summary>
	[DataContract(Name = "FinishedJobInfo", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class FinishedJobInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FinishedJobInfo"/> class.
        /// </summary>
        /// <param name="scheduledJobId">The ID of the scheduled job.</param>
        /// <param name="lastExecution">The last execution time.</param>
        /// <param name="state">The object representing job state.</param>
        /// <param name="result">The job execution result.</param>
        public FinishedJobInfo(Guid scheduledJobId, DateTime lastExecution, string state, JobResult result)
        {
            // No argument is checked; a null state or result is carried as null.
            this.scheduledJobId = scheduledJobId;
            this.lastExecution = lastExecution;
            this.state = state;
            this.result = result;
        }

        /// <summary>
        /// Gets or sets the scheduled job ID.
        /// </summary>
        [DataMember(Name = "ScheduledJobId", Order = 1)]
        public Guid ScheduledJobId
        {
            get
            {
                return this.scheduledJobId;
            }
            set
            {
                this.scheduledJobId = value;
            }
        }


        /// <summary>
        /// Gets or sets the last execution time of the job.
        /// </summary>
        /// <value>Last execution time of the job (UTC).</value>
        [DataMember(Name = "LastExecution", Order = 1)]
        public DateTime LastExecution
        {
            get
            {
                return this.lastExecution;
            }
            // Stored as given; the setter does not convert the value to UTC.
            set
            {
                this.lastExecution = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the job.
        /// </summary>
        [DataMember(Name = "State", Order = 1)]
        public string State
        {
            get
            {
                return this.state;
            }
            // State is kept as a plain string, so the job decides its format.
            set
            {
                this.state = value;
            }
        }

        /// <summary>
        /// Gets or sets the job's result.
        /// </summary>
        [DataMember(Name = "Result", Order = 1)]
        public JobResult Result
        {
            get
            {
                return this.result;
            }
            // Null is allowed and travels as a missing result.
            set
            {
                this.result = value;
            }
        }

        private Guid scheduledJobId;

        private DateTime lastExecution;

        private string state;

        private JobResult result;
    }
}
