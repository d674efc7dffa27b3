/*
 * Checks signatures and node locks against hardware details; FindNodeLock takes node data, a
 * serial number and an interface revision byte and returns bytes.
 */
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface ILicenseValidator
    {
        IHardwareDetails HardwareDetails { get; }

        bool IsValidSignature(byte[] dataToVerify, byte[] signedHash);
        bool IsValidNodeLock(ILicense license, byte[] serialNumber);
        byte[] FindNodeLock(byte[] nodeData, byte[] serialNumber, byte licenseInterfaceRevision);
    }
}
