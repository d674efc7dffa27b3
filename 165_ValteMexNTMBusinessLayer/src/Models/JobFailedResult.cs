using System;
using System.Runtime.Serialization;

namespace ValteMex.NTM.BusinessLayer.Models
{
    /// <summary>
    /// Result that a job writes to its result stream when it fails: the error's message.
    /// </summary>
    [Serializable]
    [DataContract(Name = "JobFailedResult", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class JobFailedResult
    {
        [DataMember(Name = "ErrorMessage")]
        public string ErrorMessage { get; set; }
    }
}
