/*
 * Abstracts a drive's name, together with its capacity and free space in whole gigabytes.
 */
namespace ValteMex.Administration.Utils.Wrappers
{
    public interface IDriveSpaceWrapper
    {
        string Name { get; }
        int CapacityInGB { get; }
        int FreeSpaceInGB { get; }
    }
}
