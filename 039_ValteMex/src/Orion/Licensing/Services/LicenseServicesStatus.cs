/*
 * Enumerates three status outcomes: valid, content corruption, or security policy failure.
 */
namespace ValteMex.Orion.Licensing.Services
{
    internal enum LicenseServicesStatus
    {
        Valid,

        ContentCorruption,

        SecurityPolicyFailure,
    }
}
