using System.Runtime.Serialization;

namespace ValteMex.NTM.JobSchedulingService.Contract
{
    /// <summary>
    /// Progress that a job reports as a serialized record; a client reads each record back into its
    /// own copy.
    /// </summary>
    [DataContract(Name = "JobProgressBase", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public abstract class JobProgressBase
    {
        public abstract void FillFromSerializedString(string serializedData);
    }
}
