using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    /// <summary>
    /// Every filter property is optional. A null LicenseType means no filtering by type.
    /// </summary>
    [DataContract(Name = "LicenseFilter", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseFilter
    {
        /// <summary>
        /// Optional property of License.Each License belongs by definition to LicenseFamily.
        /// </summary>
        [DataMember]
        public LicenseFamily LicenseFamily { get; set; }

        /// <summary>
        /// Optional tag combining specific products.
        /// </summary>
        [DataMember]
        public string Tag { get; set; }

        /// <summary>
        /// Optional property to filter by LicenseType.
        /// </summary>
        [DataMember]
        public LicenseType? LicenseType { get; set; }

        /// <summary>
        /// This is a value type, so it always sends a value, using 0 when unset.
        /// </summary>
        [DataMember]
        public LicenseFilterApplicationMode ApplicationMode { get; set; }
    }
}
