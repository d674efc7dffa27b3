/*
 * Immutable data contract that reports a job's identifier, state and progress text. It uses the
 * 2009/03 namespace, not the 2007/10 one used by the other contracts.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [DataContract(Name = "JobProgress", Namespace="http://schemas.valtemex.com/2009/03/jobengine")]
    public class JobProgress
    {
        public JobProgress(Guid jobId, string state, string progress) {
            this.jobId = jobId;
            this.state = state;
            this.progress = progress;
        }

        public Guid JobId { get { return jobId; } }
        public string State { get { return state; } }
        public string Progress { get { return progress; } }


        /// <summary>
        /// All three members share Order 1, so the serializer writes them alphabetically: JobId,
        /// Progress, State.
        /// </summary>
        [DataMember(Name = "JobId", Order = 1)]
        private Guid jobId;
        [DataMember(Name = "State", Order = 1)]
        private string state;
        [DataMember(Name = "Progress", Order = 1)]
        private string progress;
    }
}
