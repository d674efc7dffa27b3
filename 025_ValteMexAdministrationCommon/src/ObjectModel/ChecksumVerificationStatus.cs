/*
 * Outcome of a checksum check; CorrectChecksum is zero and therefore the default.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
    public enum ChecksumVerificationStatus
    {
        CorrectChecksum = default,
        MissingFile,
        CannotComputeChecksum,
        InvalidChecksum
    }
}
