/*
 * Kind of network scan; Undefined is first, so it is the enum's default value.
 */
namespace ValteMex.NTM.Client.NetworkScan
{
    public enum ScanType
    {
        Undefined,
        NewScan,
        Rescan,
        Scheduled
    }
}
