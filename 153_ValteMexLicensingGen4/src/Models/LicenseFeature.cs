using System.Runtime.Serialization;

namespace ValteMex.Licensing.Gen4.Models
{
    [DataContract(Namespace = "http://www.valtemex.com/2016/licensing")]
    public class LicenseFeature
    {
        public LicenseFeature(string key, ulong value)
        {
            Key = key;
            Value = value;
        }

        [DataMember]
        public string Key { get; private set; }

        [DataMember]
        public ulong Value { get; private set; }
    }
}
