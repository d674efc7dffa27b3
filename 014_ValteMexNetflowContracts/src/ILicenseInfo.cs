/*
 * Read-only view of a license's state; in LicenseInfo, IsExpired throws when IsValid is false.
 */
namespace ValteMex.Netflow.Contracts
{
    public interface ILicenseInfo
    {
        int ServicePack { get; }
        System.Version Version { get; }
        bool IsValid { get; }
        bool IsEvaluationKey { get; }
        int DaysRemaining { get; }
        int LicenseLimit { get; }
        bool IsExpired { get; }
    }
}
