/*
 * Reports a deactivation: per-license results split into Succeeded and Failed, an overall status
 * and message, an optional receipt token and the online state.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "DeactivationResult", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class DeactivationResult
    {
        [DataMember]
        public LicenseResult[] Succeeded { get; set; }

        [DataMember]
        public LicenseResult[] Failed { get; set; }

        [DataMember]
        public OperationStatus Status { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public Guid? ReceiptToken { get; set; }

        [DataMember]
        public OnlineStateResult OnlineStatus { get; set; }

        /// <summary>
        /// Empty arrays let code that builds the result iterate both lists without null checks;
        /// deserialized instances skip this constructor and get no such defaults.
        /// </summary>
        public DeactivationResult()
        {
            Succeeded = new LicenseResult[] {};
            Failed = new LicenseResult[] { };
            OnlineStatus = OnlineStateResult.None;
        }
    }
}
