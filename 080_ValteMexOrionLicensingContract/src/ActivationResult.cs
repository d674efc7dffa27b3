/*
 * Carries the outcome of an activation request across a data-contract boundary: an operation
 * status, a success flag, two messages, the licenses that were activated and the online state.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "ActivationResult", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class ActivationResult
    {
        [DataMember]
        public OperationStatus Status { get; set; }

        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string AdditionalInfoMessage { get; set; }

        [DataMember]
        public List<LicenseIdentity> ActivatedLicenses { get; set; }

        [DataMember]
        public OnlineStateResult OnlineStatus { get; set; }

        /// <summary>
        /// These defaults apply only when the object is built in code; DataContractSerializer does
        /// not run constructors, so a deserialized message that lacks these members leaves them
        /// null.
        /// </summary>
        public ActivationResult()
        {
            ActivatedLicenses = new List<LicenseIdentity>();
            OnlineStatus = OnlineStateResult.None;
        }
    }
}
