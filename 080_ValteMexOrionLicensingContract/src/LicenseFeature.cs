/*
 * Key with an unsigned 64-bit value, the element type of LicenseDetail.Features.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseFeature", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseFeature
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public ulong Value { get; set; }
    }
}
