/*
 * Pairs a license identity with a message; DeactivationResult keeps arrays of these for succeeded
 * and failed licenses.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseResult", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseResult
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]        
        public LicenseIdentity License { get; set; }
    }
}
