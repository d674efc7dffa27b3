using System.Runtime.Serialization;

namespace ValteMex.NTM.JobSchedulingService.Contract.Enums
{
    /// <summary>
    /// Status of a scheduled job as the scheduling service tracks it.
    /// </summary>
    [DataContract(Name = "JobStatus", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public enum JobStatus
    {
        [EnumMember] Unknown,
        [EnumMember] UpToDate,
        [EnumMember] Pending,
        [EnumMember] Running,
        [EnumMember] InProgress,
        [EnumMember] Finished,
        [EnumMember] Failed,
        [EnumMember] Cancelled
    }
}
