/*
 * Key with a text value, the element type of LicenseDetail.Strings.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseString", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseString
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
