/*
 * Outcome of a map action: none, back up and then update, or update only.
 */
namespace ValteMex.NTM.Client.NetworkScan
{
    public enum MapActionResult
    {
        None,
        BackupAndUpdate,
        UpdateOnly
    }
}
