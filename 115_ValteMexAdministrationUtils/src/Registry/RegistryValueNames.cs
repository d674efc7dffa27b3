/*
 * Holds registry value names as compile-time constants so that every reader and writer of a value
 * uses one spelling. Several identifiers differ from the stored string, and only the string
 * reaches the registry.
 */
namespace ValteMex.Administration.Utils.Registry
{
    public static class RegistryValueNames
    {
        public const string AgentId = "AgentId";
        public const string BuildNumber = "BuildNumber";
        /// <summary>
        /// This name starts with a lowercase letter, unlike its neighbours. Windows compares
        /// registry value names without regard to case, so this does not change lookups.
        /// </summary>
        public const string CancellationSurvey = "cancellationSurvey";
        public const string CatalogStage = "CatalogStage";
        /// <summary>
        /// Both config wizard names are short, generic strings, so they identify a value only when
        /// paired with the right key path.
        /// </summary>
        public const string ConfigWizardManualRunRequired = "ManualRunRequired";
        public const string ConfigWizardCompleted = "Completed";
        public const string Enabled = "Enabled";
        public const string EvalInstallType = "EvalInstallType";
        public const string HideInternetWarning = "HideInternetWarning";
        /// <summary>
        /// Orion Platform installation path registry value name
        /// </summary>
        public const string InstallPath = "InstallPath";
        public const string InstallType = "InstallType";
        /// <summary>
        /// InstallFeatures and InstalledFeatures are separate values that differ by two letters,
        /// and swapping them reads or writes a different entry.
        /// </summary>
        public const string InstallFeatures = "InstallFeatures";
        public const string InstalledBrandingVersion = "InstalledBrandingVersion";
        public const string InstalledCoreVersion = "InstalledCoreVersion";
        public const string InstalledFeatures = "InstalledFeatures";
        public const string InstalledLicensedProducts = "InstalledLicensedProducts";
        public const string InstallerNumber = "InstallerNumber";
        public const string InstallerPath = "InstallerPath";
        public const string IsFlowStorageInstalled = "IsFlowStorageInstalled";
        public const string IsEocEnabled = "IsEocEnabled";
        public const string NTAConfirmation = "NtaWithSqlServer2016Confirmation";
        /// <summary>
        /// Stored under the generic name OptIn, which is distinct from OIPAutoOptIn and
        /// OipSetByUser.
        /// </summary>
        public const string OipOptIn = "OptIn";
        public const string OipSetByUser = "OipSetByUser";
        public const string OIPAutoOptIn = "OIPAutoOptIn";
        public const string OipEndpointBaseUrl = "OipEndpointBaseUrl";
        /// <summary>
        /// This name contains spaces, as do the two web site names at the end of the list, so
        /// callers must pass the string exactly.
        /// </summary>
        public const string OrionSqlAddress = "SQL Server Name";
        public const string PrimaryLocaleRegistry = "LocalePrimary";
        /// <summary>
        /// The backup locale name is LocalePrimaryReserved, not a variant of the primary name with
        /// a backup suffix.
        /// </summary>
        public const string PrimaryLocaleBackupRegistry = "LocalePrimaryReserved";
        public const string ProgramFilesDir = "ProgramFilesDir";
        public const string ProductCode = "ProductCode";
        public const string ProductStage = "ProductStage";
        public const string RegForm = "RegForm";
        public const string RunType = "RunType";
        public const string SwaDisable = "Disable";
        public const string SendEvaluationInformation = "SendEvaluationInformation";
        public const string Version = "Version";
        public const string VirsecProductCode = "VirsecProductCode";
        public const string WebSiteRootDir = "Web Root Dir";
        public const string WebSiteCertificateHash = "Certificate Hash";
    }
}
