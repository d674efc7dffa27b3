/*
 * Lists merging-filter grouping options, where each XmlEnum name equals its member name and the
 * numeric values run from Vendor 0 up to LocationExactly 9.
 */
namespace ValteMex.NTM.Data.Models
{
    using System.Xml.Serialization;

    public enum MergeFilterGroupBy
    {
        [XmlEnum("Vendor")]
        Vendor = 0,
        [XmlEnum("MachineType")]
        MachineType,
        [XmlEnum("Location")]
        Location,
        [XmlEnum("Role")]
        Role,
        [XmlEnum("Subnet")]
        Subnet,
        [XmlEnum("VLAN")]
        VLAN,
        [XmlEnum("Shadow")]
        Shadow,
        [XmlEnum("VendorExactly")]
        VendorExactly,
        [XmlEnum("MachineTypeExactly")]
        MachineTypeExactly,
        [XmlEnum("LocationExactly")]
        LocationExactly
    }
}
