/*
 * Data contract carrying a job identifier that is set only by the constructor and exposed
 * read-only.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [Serializable]
    [DataContract(Name = "JobNotFoundFault", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class JobNotFoundFault
    {
        public JobNotFoundFault(Guid jobId)
        {
            this.jobId = jobId;
        }

        public Guid JobId { get { return jobId; } }

        /// <summary>
        /// The field is the data member, so the serializer fills it without a setter.
        /// </summary>
        [DataMember(Name = "JobId", Order = 1)]
        private Guid jobId;
    }
}
