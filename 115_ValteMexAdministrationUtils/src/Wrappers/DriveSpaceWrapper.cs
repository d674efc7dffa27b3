/*
 * Immutable holder of a drive name with capacity and free space in whole gigabytes, set once at
 * construction with no conversion or validation.
 */
namespace ValteMex.Administration.Utils.Wrappers
{
    public class DriveSpaceWrapper : IDriveSpaceWrapper
    {
        public DriveSpaceWrapper(string name, int capacityInGb, int freeSpaceInGb)
        {
            this.Name = name;
            this.CapacityInGB = capacityInGb;
            this.FreeSpaceInGB = freeSpaceInGb;
        }

        public string Name { get; private set; }

        public int CapacityInGB { get; private set; }

        public int FreeSpaceInGB { get; private set; }
    }
}
