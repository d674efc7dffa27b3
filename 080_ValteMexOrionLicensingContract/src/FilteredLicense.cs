/*
 * Adds to License the collection of filters that selected it; FilteredBy is a public field, which
 * DataMember serializes just like a property.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "FilteredLicense", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class FilteredLicense : License
    {
        [DataMember]
        public ICollection<LicenseFilter> FilteredBy;
    }
}
