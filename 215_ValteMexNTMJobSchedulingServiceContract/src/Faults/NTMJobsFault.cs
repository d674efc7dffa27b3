using System;
using System.Runtime.Serialization;

namespace ValteMex.NTM.JobSchedulingService.Contract.Faults
{
    /// <summary>
    /// Fault detail of the scheduling service: the error's message and stack trace.
    /// </summary>
    [DataContract(Name = "NTMJobsFault", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class NTMJobsFault
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        public void SetFaultDetails(Exception exception)
        {
            Message = exception.Message;
            StackTrace = exception.StackTrace;
        }
    }
}
