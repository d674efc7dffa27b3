/*
 * Internal read-only source of a volume serial number and name plus owner and company strings.
 */
namespace ValteMex.Licensing.Gen4.Interfaces
{
    internal interface IComputerEnvironment
    {
        int VolumeSerialNumber { get; }
        string VolumeName { get; }
        string Owner { get; }
        string Company { get; }
    }
}
