#pragma warning disable 1591
namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Values are implicit and numbered from 0 in declaration order; inserting or reordering
    /// members changes the numbers of every member after it.
    /// </summary>
    public enum ErrorCode
    {
        None,
        EvalExpired,
        ExtendedEvalExpired,
        LicenseNotFound,
        LicenseContainerNotFound,
        LicenseStoreError,
        NodeLockError,
        ActivationException,
        InternalActivationError,
        Validity,
        LicenseIsCumulative,
        MaintenanceExpired,
        InvalidLicenseFile,
        InvalidLicense,
        OnlineOperationFailed,
        FeatureNotAvailable,
        LicenseFoundOnBlacklist,
    }
}
#pragma warning restore 1591
