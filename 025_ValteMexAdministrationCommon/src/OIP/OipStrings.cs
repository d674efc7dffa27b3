namespace ValteMex.Administration.Common.OIP
{
    /// <summary>
    /// Names of the improvement-program events and of the fields they carry; the messages with
    /// placeholders are format strings for the values their callers pass.
    /// </summary>
    public static class OipStrings
    {
        public const string AdministrationServiceName = "AdministrationServiceName";

        public const string CentralizedUpgradeSessionId = "CentralizedUpgradeSessionId";

        public const string DatabaseConnectionFailed = "Database connection failed, code {0}";

        public const string Failure = "Failure";

        public const string FalconBaselineName = "FalconBaselineName";

        public const string GeneralHeader = "GeneralHeader";

        public const string InstallationAborted = "Installation aborted after {0} s";

        public const string InstallationFailed = "Installation failed after {0} s";

        public const string InstallationHeader = "InstallationHeader";

        public const string InstallationManager = "InstallationManager";

        public const string InstallationType = "InstallationType";

        public const string IsStandby = "IsStandby";

        public const string MainPollerUserId = "MainPollerUserId";

        public const string MakePlanCanceled = "MakePlanCanceled";

        public const string MakePlanCompleted = "MakePlanCompleted";

        public const string MakePlanPreStagingStarted = "MakePlanPreStagingStarted";

        public const string MakePlanStarted = "MakePlanStarted";

        public const string MsiErrorCode = "Package installation error code {0}";

        public const string MsiInstallCanceled = "MsiInstallCanceled";

        public const string MsiInstallException = "Package installation failed: {0}";

        public const string MsiInstallMethodCalled = "MsiInstallMethodCalled";

        public const string MsiInstallStarting = "Installing package {0} from {1}";

        public const string MsiInstallSuccess = "MsiInstallSuccess";

        public const string MspErrorCode = "Patch installation error code {0}";

        public const string MspInstallStarting = "Installing patch {0} from {1}";

        public const string OrionFalconInstallerName = "OrionFalconInstallerName";

        public const string OverallInstallationTime = "Overall installation time {0} s";

        public const string PackageBundleCopyFailed = "Package {0} copy from the offline bundle failed: {1} after {2} s";

        public const string PackageBundleCopySucceed = "Package {0} copied from the offline bundle in {1} s";

        public const string PackageDownloadFailed = "Package {0} download failed: {1} after {2} s";

        public const string PackageDownloadSucceed = "Package {0} downloaded in {1} s";

        public const string PreFlightCheckExported = "Preflight check results exported to {0}";

        public const string PreFlightCheckResult = "Preflight checks: {0} errors, {1} warnings";

        public const string PreStagingCanceled = "PreStagingCanceled";

        public const string PreStagingCompleted = "PreStagingCompleted";

        public const string PreStagingDownloadingError = "PreStagingDownloadingError";

        public const string PreStagingStarted = "PreStagingStarted";

        public const string PreStagingUpgradeStarted = "PreStagingUpgradeStarted";

        public const string PreflightCheckConfirmation = "PreflightCheckConfirmation";

        public const string ProcessFailure = "Process failed: {0}, exit code {1}, error {2}";

        public const string ProcessSuccess = "Process {0} with arguments {1} succeeded";

        public const string Reboot = "Reboot";

        public const string RecoveryModeDecision = "RecoveryModeDecision";

        public const string RecoveryModeId = "RecoveryModeId";

        public const string RecoveryModeProducts = "RecoveryModeProducts";

        public const string UnhandledExceptionWithError = "Unhandled exception: {0}";

        public const string UninstallationHeader = "UninstallationHeader";

        public const string UpgradeOrEvalCompleted = "UpgradeOrEvalCompleted";

        public const string UpgradeOrEvalStarted = "UpgradeOrEvalStarted";

        public const string UserFinished = "UserFinished";
    }
}
