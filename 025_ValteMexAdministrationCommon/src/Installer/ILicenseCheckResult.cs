/*
 * Result of a license check for one license name and product version, with LicenseCheckState as
 * the outcome; Uninitialized is zero and therefore the default.
 */
namespace ValteMex.Administration.Common.Installer
{
    public enum LicenseCheckState
    {
        Uninitialized,
        Ok,
        CheckOnline,
        NeedsSync,
        NeedsUpgrade,
        NoUpgradeAvailable,
        NoInternet,
        Undefined,
    }


    public interface ILicenseCheckResult
    {
        string LicenseName { get; }
        System.Version ProductVersion { get; }
        LicenseCheckState State { get; }
    }
}
