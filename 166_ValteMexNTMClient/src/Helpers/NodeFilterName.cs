/*
 * Node attributes a filter is named by: location, machine type or vendor.
 */
namespace ValteMex.NTM.Client.Helpers
{
    public enum NodeFilterName
    {
        Location,
        MachineType,
        Vendor
    }
}
