using System.Runtime.Serialization;

namespace ValteMex.Licensing.Gen4.Models
{
    [DataContract(Namespace = "http://www.valtemex.com/2016/licensing")]
    public class LicenseString
    {
        public LicenseString(string key, string value)
        {
            Key = key;
            Value = value;
        }

        [DataMember]
        public string Key { get; private set; }

        [DataMember]
        public string Value { get; private set; }
    }
}
