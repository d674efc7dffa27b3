/*
 * Numeric license error codes with None as zero. The hex values are plain consecutive integers:
 * one general code, then the activation codes.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum LicenseErrorCode : int
    {
        None = 0x00000000,

        // general errors
        Unknown = 0x00000001,

        // activation errors
        EvalExpired = 0x00000002,
        ExtendedEvalExpired = 0x00000003,
        LicenseNotFound = 0x00000004,
        LicenseContainerNotFound = 0x00000005,
        InternalActivationError = 0x00000006,
        ExceedsLicenseCount = 0x00000007
    }
}
