namespace ValteMex.Orion.Core.Models.Enums
{
    /// <summary>
    /// The kind of a node's volume, as the host resources MIB's storage types name them.
    /// </summary>
    public enum VolumeType
    {
        Other = 1,
        RAM = 2,
        VirtualMemory = 3,
        FixedDisk = 4,
        RemovableDisk = 5,
        FloppyDisk = 6,
        CompactDisk = 7,
        RAMDisk = 8,
        FlashMemory = 9,
        NetworkDisk = 10
    }
}
