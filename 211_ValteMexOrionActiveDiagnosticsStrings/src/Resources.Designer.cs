// The product string library ValteMex.Orion.ActiveDiagnostics.Strings is not in the tree; this holds
// the texts that the Active Diagnostics suites, engine and tool read, in the generator's public form.
// The original texts are not in the tree: each text is its key, with the placeholders its callers fill.
namespace ValteMex.Orion.ActiveDiagnostics.Strings
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.Orion.ActiveDiagnostics.Strings.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string AlertsSuite_FailedAlertsCountCheckMessage => ResourceManager.GetString("AlertsSuite_FailedAlertsCountCheckMessage", Culture);
        public static string AlertsSuite_FailedAlertsCountTestName => ResourceManager.GetString("AlertsSuite_FailedAlertsCountTestName", Culture);
        public static string AlertsSuite_Name => ResourceManager.GetString("AlertsSuite_Name", Culture);
        public static string ApAw_serverTypeAdditional => ResourceManager.GetString("ApAw_serverTypeAdditional", Culture);
        public static string ApAw_serverTypeFreePoller => ResourceManager.GetString("ApAw_serverTypeFreePoller", Culture);
        public static string ApAw_serverTypePrimary => ResourceManager.GetString("ApAw_serverTypePrimary", Culture);
        public static string CheckIfVMHostOverProvisioned => ResourceManager.GetString("CheckIfVMHostOverProvisioned", Culture);
        public static string CryptographyOidLookup => ResourceManager.GetString("CryptographyOidLookup", Culture);
        public static string CryptographyOidLookupFailureMessage => ResourceManager.GetString("CryptographyOidLookupFailureMessage", Culture);
        public static string CryptographyOidLookupSuccessMessage => ResourceManager.GetString("CryptographyOidLookupSuccessMessage", Culture);
        public static string CryptographyOidLookupWarningMessage => ResourceManager.GetString("CryptographyOidLookupWarningMessage", Culture);
        public static string DatabaseConnectionError => ResourceManager.GetString("DatabaseConnectionError", Culture);
        public static string Dpa_HuffyInstalled => ResourceManager.GetString("Dpa_HuffyInstalled", Culture);
        public static string Dpa_HuffyInstalledIntegration_Resolution => ResourceManager.GetString("Dpa_HuffyInstalledIntegration_Resolution", Culture);
        public static string Dpa_HuffyInstalled_Resolution => ResourceManager.GetString("Dpa_HuffyInstalled_Resolution", Culture);
        public static string Dpa_HuffySpInstalledIntegration => ResourceManager.GetString("Dpa_HuffySpInstalledIntegration", Culture);
        public static string Dpa_HuffySpInstalledIntegration_Resolution => ResourceManager.GetString("Dpa_HuffySpInstalledIntegration_Resolution", Culture);
        public static string Dpa_NotInstalledLocally => ResourceManager.GetString("Dpa_NotInstalledLocally", Culture);
        public static string Dpa_SuiteName => ResourceManager.GetString("Dpa_SuiteName", Culture);
        public static string Dpa_VerifyServerHost => ResourceManager.GetString("Dpa_VerifyServerHost", Culture);
        public static string Dpa_VerifyServerHostForUpgrade => ResourceManager.GetString("Dpa_VerifyServerHostForUpgrade", Culture);
        public static string EtsSuite_NETFramework => ResourceManager.GetString("EtsSuite_NETFramework", Culture);
        public static string EtsWcfHttpActivation_installedMessage => ResourceManager.GetString("EtsWcfHttpActivation_installedMessage", Culture);
        public static string EtsWcfHttpActivation_notInstalledMessage => ResourceManager.GetString("EtsWcfHttpActivation_notInstalledMessage", Culture);
        public static string EtsWcfHttpActivation_notInstalledResolution => ResourceManager.GetString("EtsWcfHttpActivation_notInstalledResolution", Culture);
        public static string EtsWcfHttpActivation_notRequiredMessage => ResourceManager.GetString("EtsWcfHttpActivation_notRequiredMessage", Culture);
        public static string LIBCODE_DB0_1 => ResourceManager.GetString("LIBCODE_DB0_1", Culture);
        public static string LIBCODE_LH0_1 => ResourceManager.GetString("LIBCODE_LH0_1", Culture);
        public static string LIBCODE_LH0_10 => ResourceManager.GetString("LIBCODE_LH0_10", Culture);
        public static string LIBCODE_LH0_11 => ResourceManager.GetString("LIBCODE_LH0_11", Culture);
        public static string LIBCODE_LH0_12 => ResourceManager.GetString("LIBCODE_LH0_12", Culture);
        public static string LIBCODE_LH0_2 => ResourceManager.GetString("LIBCODE_LH0_2", Culture);
        public static string LIBCODE_LH0_3 => ResourceManager.GetString("LIBCODE_LH0_3", Culture);
        public static string LIBCODE_LH0_4 => ResourceManager.GetString("LIBCODE_LH0_4", Culture);
        public static string LIBCODE_LH0_5 => ResourceManager.GetString("LIBCODE_LH0_5", Culture);
        public static string LIBCODE_LH0_8 => ResourceManager.GetString("LIBCODE_LH0_8", Culture);
        public static string LIBCODE_LH0_9 => ResourceManager.GetString("LIBCODE_LH0_9", Culture);
        public static string LIBCODE_RB0_24 => ResourceManager.GetString("LIBCODE_RB0_24", Culture);
        public static string NcmBaseline_MirgationWarningMsg => ResourceManager.GetString("NcmBaseline_MirgationWarningMsg", Culture);
        public static string NcmSuite_BaselineMigrationStatus => ResourceManager.GetString("NcmSuite_BaselineMigrationStatus", Culture);
        public static string NcmSuite_CheckTFTPVersion => ResourceManager.GetString("NcmSuite_CheckTFTPVersion", Culture);
        public static string NcmSuite_CheckTFTPVersion_Failure => ResourceManager.GetString("NcmSuite_CheckTFTPVersion_Failure", Culture);
        public static string NcmSuite_CheckTFTPVersion_Success => ResourceManager.GetString("NcmSuite_CheckTFTPVersion_Success", Culture);
        public static string NcmSuite_CheckTFTPVersion_Warning => ResourceManager.GetString("NcmSuite_CheckTFTPVersion_Warning", Culture);
        public static string NcmSuite_Name => ResourceManager.GetString("NcmSuite_Name", Culture);
        public static string NcmSuite_SelectFromAudit => ResourceManager.GetString("NcmSuite_SelectFromAudit", Culture);
        public static string NcmSuite_SelectFromCfgArchive => ResourceManager.GetString("NcmSuite_SelectFromCfgArchive", Culture);
        public static string NotOverProvisonedMsg => ResourceManager.GetString("NotOverProvisonedMsg", Culture);
        public static string Npm_nonWorkingUndpResolution => ResourceManager.GetString("Npm_nonWorkingUndpResolution", Culture);
        public static string Npm_transformedUndpIntervalsDescription => ResourceManager.GetString("Npm_transformedUndpIntervalsDescription", Culture);
        public static string Npm_transformedUndpIntervalsResolution => ResourceManager.GetString("Npm_transformedUndpIntervalsResolution", Culture);
        public static string Npm_transformedUndpIntervalsSuccess => ResourceManager.GetString("Npm_transformedUndpIntervalsSuccess", Culture);
        public static string NtaSuite_FailureRunningNetflowService => ResourceManager.GetString("NtaSuite_FailureRunningNetflowService", Culture);
        public static string NtaSuite_FlowSqlConnectionStatus => ResourceManager.GetString("NtaSuite_FlowSqlConnectionStatus", Culture);
        public static string NtaSuite_FlowSqlConnectionStatusFailureResult => ResourceManager.GetString("NtaSuite_FlowSqlConnectionStatusFailureResult", Culture);
        public static string NtaSuite_FlowSqlConnectionStatusSuccesResult => ResourceManager.GetString("NtaSuite_FlowSqlConnectionStatusSuccesResult", Culture);
        public static string NtaSuite_Name => ResourceManager.GetString("NtaSuite_Name", Culture);
        public static string NtaSuite_RunningNetflowService => ResourceManager.GetString("NtaSuite_RunningNetflowService", Culture);
        public static string NtaSuite_SucessRunningNetflowService => ResourceManager.GetString("NtaSuite_SucessRunningNetflowService", Culture);
        public static string OlmSuite_CheckForLASchemeInOrionDB => ResourceManager.GetString("OlmSuite_CheckForLASchemeInOrionDB", Culture);
        public static string OlmSuite_CheckForLASchemeInOrionDB_Warning => ResourceManager.GetString("OlmSuite_CheckForLASchemeInOrionDB_Warning", Culture);
        public static string OlmSuite_CheckForLASchemeInOrionDB_Warning_Resolution => ResourceManager.GetString("OlmSuite_CheckForLASchemeInOrionDB_Warning_Resolution", Culture);
        public static string OlmSuite_CheckFullTextSearchStatusOfLaDatabase => ResourceManager.GetString("OlmSuite_CheckFullTextSearchStatusOfLaDatabase", Culture);
        public static string OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotConfiguredExplanation => ResourceManager.GetString("OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotConfiguredExplanation", Culture);
        public static string OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotConfiguredResolution => ResourceManager.GetString("OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotConfiguredResolution", Culture);
        public static string OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotInstalledExplanation => ResourceManager.GetString("OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotInstalledExplanation", Culture);
        public static string OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotInstalledResolution => ResourceManager.GetString("OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotInstalledResolution", Culture);
        public static string OlmSuite_Name => ResourceManager.GetString("OlmSuite_Name", Culture);
        public static string OrionServerDiscoveryMsg => ResourceManager.GetString("OrionServerDiscoveryMsg", Culture);
        public static string OrionServerNotDiscovered => ResourceManager.GetString("OrionServerNotDiscovered", Culture);
        public static string OrionServerNotOnVM => ResourceManager.GetString("OrionServerNotOnVM", Culture);
        public static string OrionServers => ResourceManager.GetString("OrionServers", Culture);
        public static string OverProvisonedMsg => ResourceManager.GetString("OverProvisonedMsg", Culture);
        public static string ParentHost => ResourceManager.GetString("ParentHost", Culture);
        public static string ResolutionMsg => ResourceManager.GetString("ResolutionMsg", Culture);
        public static string SWISConnectionFailureMessage => ResourceManager.GetString("SWISConnectionFailureMessage", Culture);
        public static string SrmSuite_ArrayIsNotLicenced => ResourceManager.GetString("SrmSuite_ArrayIsNotLicenced", Culture);
        public static string SrmSuite_CheckArraysLicence => ResourceManager.GetString("SrmSuite_CheckArraysLicence", Culture);
        public static string SrmSuite_ContactSwToUpgradeLicense => ResourceManager.GetString("SrmSuite_ContactSwToUpgradeLicense", Culture);
        public static string SrmSuite_CouldNotLoadLicense => ResourceManager.GetString("SrmSuite_CouldNotLoadLicense", Culture);
        public static string SrmSuite_DataAreNotPolled => ResourceManager.GetString("SrmSuite_DataAreNotPolled", Culture);
        public static string SrmSuite_LastPollDateCheck => ResourceManager.GetString("SrmSuite_LastPollDateCheck", Culture);
        public static string SrmSuite_LicenseIsExceeded => ResourceManager.GetString("SrmSuite_LicenseIsExceeded", Culture);
        public static string SrmSuite_Name => ResourceManager.GetString("SrmSuite_Name", Culture);
        public static string SrmSuite_NoStorageArraysToCheck => ResourceManager.GetString("SrmSuite_NoStorageArraysToCheck", Culture);
        public static string SrmSuite_STMIntegrationIsDisabled => ResourceManager.GetString("SrmSuite_STMIntegrationIsDisabled", Culture);
        public static string SrmSuite_STMIntegrationIsEnabled_Resolution => ResourceManager.GetString("SrmSuite_STMIntegrationIsEnabled_Resolution", Culture);
        public static string SrmSuite_STMIntergrationIsEnabled => ResourceManager.GetString("SrmSuite_STMIntergrationIsEnabled", Culture);
        public static string SrmSuite_SomeOfArraysNotPollingMsg => ResourceManager.GetString("SrmSuite_SomeOfArraysNotPollingMsg", Culture);
        public static string SrmSuite_SomeOfArraysNotPollingResolution => ResourceManager.GetString("SrmSuite_SomeOfArraysNotPollingResolution", Culture);
        public static string SrmSuite_VerifyIsStmIntergrationDisabled => ResourceManager.GetString("SrmSuite_VerifyIsStmIntergrationDisabled", Culture);
        public static string Toolset_WCFHttpActivation => ResourceManager.GetString("Toolset_WCFHttpActivation", Culture);
        public static string UnDPAssignmentsWorkProperly => ResourceManager.GetString("UnDPAssignmentsWorkProperly", Culture);
        public static string UnDPSuite_CheckAssignmentMismatches => ResourceManager.GetString("UnDPSuite_CheckAssignmentMismatches", Culture);
        public static string UnDPSuite_CheckPollIntervalMismatches => ResourceManager.GetString("UnDPSuite_CheckPollIntervalMismatches", Culture);
        public static string VmanSuite_Name => ResourceManager.GetString("VmanSuite_Name", Culture);
        public static string Vman_vCenterOnVm_List => ResourceManager.GetString("Vman_vCenterOnVm_List", Culture);
        public static string Vman_vCenterOnVm_Message => ResourceManager.GetString("Vman_vCenterOnVm_Message", Culture);
        public static string Vman_vCenterOnVm_Resolution => ResourceManager.GetString("Vman_vCenterOnVm_Resolution", Culture);
        public static string Vman_vCenterOnVm_Success => ResourceManager.GetString("Vman_vCenterOnVm_Success", Culture);
        public static string Vman_vCenterOnVm_TestName => ResourceManager.GetString("Vman_vCenterOnVm_TestName", Culture);
        public static string WpmSuite_NETFramework => ResourceManager.GetString("WpmSuite_NETFramework", Culture);
        public static string WpmSuite_Name => ResourceManager.GetString("WpmSuite_Name", Culture);
        public static string Wpm_NETFrameworkFail => ResourceManager.GetString("Wpm_NETFrameworkFail", Culture);
        public static string Wpm_NETFrameworkFail_Resolution => ResourceManager.GetString("Wpm_NETFrameworkFail_Resolution", Culture);
        public static string vCenterDiscoveryMsg => ResourceManager.GetString("vCenterDiscoveryMsg", Culture);
        public static string vCenterResolutionMsg => ResourceManager.GetString("vCenterResolutionMsg", Culture);
    }
}
