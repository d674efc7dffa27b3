/*
 * Reports how many assignments remain available along with an array of consumers; Consumers is not
 * initialized, so it may be null.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "ValidAssignments", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class ValidAssignments
    {
        [DataMember]
        public int AvailableAssignments { get; set; }

        [DataMember]
        public LicenseConsumer[] Consumers { get; set; }
    }
}
