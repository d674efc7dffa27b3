/*
 * Row model for a VLAN table; each column header comes from a resource key through
 * DisplayNameLocalized, and the values are plain settable properties.
 */
namespace ValteMex.NTM.Client.MapDetails
{
    public class VlanDataRow
    {
        [DisplayNameLocalized(typeof(Strings.Resources), "LSLIBCODE_MG0_33")]
        public int VlanId { get; set; }

        [DisplayNameLocalized(typeof(Strings.Resources), "LSLIBCODE_MG0_34")]
        public string VlanName { get; set; }

        [DisplayNameLocalized(typeof(Strings.Resources), "LSLIBCODE_MG0_35")]
        public string VlanStatus { get; set; }

        [DisplayNameLocalized(typeof(Strings.Resources), "LSLIBCODE_MG0_36")]
        public string Interfaces { get; set; }
    }
}
