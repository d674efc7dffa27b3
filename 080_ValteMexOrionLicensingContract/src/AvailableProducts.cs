/*
 * Splits product names into not-expired and expired arrays for serialization; neither array is
 * initialized here, so either may be null.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "AvailableProducts", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class AvailableProducts
    {
        [DataMember]
        public string[] NotExpiredProducts { get; set; }

        [DataMember]
        public string[] ExpiredProducts { get; set; }
    }
}
