using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ValteMex.NTM.JobSchedulingService.Contract
{
    /// <summary>
    /// A result of a scheduled job as the scheduling service hands it to a client.
    /// </summary>
    [DataContract(Name = "ScheduledJobResultBase", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    [KnownType(typeof(ScheduledJobLocalResult))]
    [KnownType(typeof(ScheduledJobRemoteResult))]
    [KnownType(typeof(ScheduledJobDirectResult))]
    public abstract class ScheduledJobResultBase
    {
        [DataMember]
        public DateTime CreationDate { get; set; }

        /// <summary>The job's serialized output, for results that carry it.</summary>
        public virtual Stream GetJobResults()
        {
            throw new NotSupportedException(GetType().Name + " carries no job output.");
        }
    }

    /// <summary>
    /// A map file on this machine that the job wrote, with its password.
    /// </summary>
    [DataContract(Name = "ScheduledJobLocalResult", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class ScheduledJobLocalResult : ScheduledJobResultBase
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Password { get; set; }
    }

    /// <summary>
    /// A map file on the service's machine that a remote client streams (IStreamedDataService).
    /// </summary>
    [DataContract(Name = "ScheduledJobRemoteResult", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class ScheduledJobRemoteResult : ScheduledJobResultBase
    {
        /// <summary>
        /// The streaming endpoint; not sent (an address is not a data contract).
        /// </summary>
        public EndpointAddress Endpoint { get; set; }

        [DataMember]
        public Guid JobId { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public string Password { get; set; }
    }

    /// <summary>
    /// A job's serialized output, handed over as it is.
    /// </summary>
    [DataContract(Name = "ScheduledJobDirectResult", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class ScheduledJobDirectResult : ScheduledJobResultBase
    {
        [DataMember]
        public byte[] Output { get; set; }

        public override Stream GetJobResults()
        {
            return new MemoryStream(Output ?? new byte[0], false);
        }
    }
}
