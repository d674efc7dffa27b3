/*
 * Runs a set of diagnostic checks on the host's certificate, cryptography and TLS settings, each
 * returning an IDiagnosticResult with a Success, Warning or Failure status. Most checks read the
 * local machine registry or Windows services and map the value they find to a result. The FIPS
 * checks instead compare settings held in the configuration and the database. The attributes on
 * each check set when it runs, its priority and which check it depends on. Member state is limited
 * to constants, a static logger and the imported GetSystemDEPPolicy function, so the checks share
 * no data and can run in any order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using Microsoft.Win32;
using ValteMex.Dravonix.ActiveDiagnostics.Common;
using ValteMex.Dravonix.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Dravonix.ActiveDiagnostics.Common.WindowsSecurityInfrastructure;
using Resources = ValteMex.Dravonix.ActiveDiagnostics.Strings.Resources;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Dravonix.ActiveDiagnostics.Engine.Suites.HighAvailability;
using ValteMex.Dravonix.Core.Common.DALs;
using ValteMex.Logging;
using ValteMex.Common.Utility;

namespace ValteMex.Dravonix.ActiveDiagnostics.Engine.Suites
{
    /// <summary>
    /// Suite of certificate, crypto-provider, protocol and FIPS checks; it builds on
    /// CRLDiagnosticSuiteBase, which supplies the Success and Warning helpers and the root-update
    /// probes that VerifyCRLUpdateFeasibility calls.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "LIBCODE_PS0_42")]
    public class CRLDiagnosticSuite : CRLDiagnosticSuiteBase
    {
        /// <summary>
        /// Compared with the result of the Win32 GetSystemDEPPolicy call, where 3 is the OptOut
        /// system policy value.
        /// </summary>
        private const int OptOutDepSystemPolicy = 3;
        /// <summary>
        /// The Server and Client keys for each protocol version are read as a pair, because
        /// IsTlsEnabled needs both sides to decide whether the protocol is in use.
        /// </summary>
        private const string TLS1_0ServerRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.0\Server";
        private const string TLS1_1ServerRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.1\Server";
        private const string TLS1_2ServerRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.2\Server";
        private const string TLS1_0ClientRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.0\Client";
        private const string TLS1_1ClientRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.1\Client";
        private const string TLS1_2ClientRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.2\Client";
        /// <summary>
        /// Version labels inserted into the TLS result messages, so one resource text serves all
        /// three protocol versions.
        /// </summary>
        private const string TLS1_0String = "1.0";
        private const string TLS1_1String = "1.1";
        private const string TLS1_2String = "1.2";
        /// <summary>
        /// Registry values quoted in the TLS resolution text: "0" is suggested to turn a protocol
        /// off, and "1" to turn TLS 1.2 on.
        /// </summary>
        private const string TLS_Disable = "0";
        private const string TLS_Enable = "1";
        /// <summary>
        /// Full path that includes the hive name, because Registry.GetValue needs the root key in
        /// the path string, unlike OpenSubKey on Registry.LocalMachine.
        /// </summary>
        private const string CSPKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography\Defaults\Provider";

        /// <summary>
        /// Reads the DisableRootAutoUpdate policy and sorts it into three states: Enabled (the
        /// value is 1, so root updates are turned off), Disabled (any other value) and
        /// NotConfigured (no key or no value). Only the Disabled and NotConfigured states go on to
        /// the Windows Update reachability and slowness probes.
        /// </summary>
        [DiagnosticAttribute(typeof(Resources), "LIBCODE_PS0_43",
            ExecutionOptions = SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade | SuiteExecutionScenarioOptions.Monitoring,
            KnowledgeBaseId = "MT2368", DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections", PreflightRole = PreflightSuiteRole.Both, Priority = 2)]
        public IDiagnosticResult VerifyCRLUpdateFeasibility()
        {
            // A standby poller in a high-availability pair skips the check and reports success
            // right away.
            if (Suites.HighAvailability.HighAvailabilityHelper.IsPollerStandby())
            {
                return Success(Resources.AutomaticRootCertifUpdatesCheck_Skip);
            }

            StringBuilder builder = new StringBuilder();

            TurnOffRootUpdates turnOffRootUpdates = TurnOffRootUpdates.NotConfigured;

            // The key is opened writable, so opening it needs write access to the policy key.
            using (RegistryKey policiesMicrosoftSystemCertificatesKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Policies\Microsoft\SystemCertificates\AuthRoot", true))
            {
                if (policiesMicrosoftSystemCertificatesKey != null)
                {
                    // GetValue returns null when the value is absent, which leaves the state at
                    // NotConfigured even though the key exists.
                    var disableRootAutoUpdate = policiesMicrosoftSystemCertificatesKey.GetValue("DisableRootAutoUpdate");
                    if (disableRootAutoUpdate != null)
                    {
                        // A policy value of 1 means automatic root updates are turned off, so it
                        // maps to TurnOffRootUpdates.Enabled.
                        if ((int)disableRootAutoUpdate == 1)
                        {
                            turnOffRootUpdates = TurnOffRootUpdates.Enabled;
                        }
                        else
                        {
                            turnOffRootUpdates = TurnOffRootUpdates.Disabled;
                        }
                        _log.DebugFormat("Root Certificate Updates is \"{0}\"", turnOffRootUpdates == TurnOffRootUpdates.Enabled ? "Turned off" : "Enabled");
                    }
                    policiesMicrosoftSystemCertificatesKey.Close();
                }
            }

            // The branch runs only when root updates can happen, either because the policy allows
            // them or because no policy is set.
            if (turnOffRootUpdates == TurnOffRootUpdates.NotConfigured ||
                turnOffRootUpdates == TurnOffRootUpdates.Disabled)
            {
                if (turnOffRootUpdates == TurnOffRootUpdates.NotConfigured)
                {
                    // With no policy set, root updates count as possible only if the auto-update
                    // component is installed; otherwise the check ends with a success and
                    // explanatory text and does no network probe.
                    if (!IsRootAutoUpdateInstalled())
                    {
                        builder.AppendLine(Resources.LIBCODE_PS0_44);
                        builder.AppendLine(Resources.LIBCODE_PS0_45);
                        builder.AppendLine(Resources.LIBCODE_PS0_46);
                        return Success(builder.ToString());
                    }
                    builder.AppendLine(Resources.LIBCODE_PS0_47);
                }
                else if (turnOffRootUpdates == TurnOffRootUpdates.Disabled)
                {
                    builder.AppendLine(Resources.LIBCODE_PS0_48);
                }

                // Unreachable Windows Update ends in a warning that keeps the earlier state text
                // in the builder. The slowness warning below carries only its own message.
                if (!IsWindowsUpdateAccessible())
                {
                    builder.AppendLine(Resources.LIBCODE_PS0_49);
                    builder.AppendLine(Resources.LIBCODE_PS0_50);
                    DiagnosticResult inaccessibleWarning = Warning(builder.ToString());
                    inaccessibleWarning.KnowledgeBaseId = "MT2368";
                    return inaccessibleWarning;
                }
                if (RootCausedSlowness())
                {
                    DiagnosticResult slownessWarning = Warning(Resources.LIBCODE_PS0_50);
                    slownessWarning.KnowledgeBaseId = "MT2368";
                    return slownessWarning;
                }
                
                builder.AppendLine(Resources.LIBCODE_PS0_52);
                builder.AppendLine(Resources.LIBCODE_PS0_46);
                return Success(builder.ToString());
            }
            // Reached only when the policy turns root updates off, so no network probe is needed.
            builder.AppendLine(Resources.LIBCODE_PS0_53);
            builder.AppendLine(Resources.LIBCODE_PS0_46);
            return Success(builder.ToString());
        }

        /// <summary>
        /// Checks three things that self-signed certificate creation needs, in order: a usable
        /// crypto provider, a recent enough helper tool during install or upgrade, and write access
        /// to the LocalMachine personal store. The first check that fails returns its own Failure
        /// result.
        /// </summary>
        [DiagnosticAttribute(typeof(Resources), "SelfSignedCertificates", ExecutionOptions = SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade | SuiteExecutionScenarioOptions.Monitoring | SuiteExecutionScenarioOptions.OnDemand,
            PreflightRole = PreflightSuiteRole.AgentPreflight, Priority = 1, KnowledgeBaseId = "MT109501")]
        public IDiagnosticResult SelfSignedCetrificateCreating(ISuiteExecutionContext context)
        {
            // Registry.GetValue returns null only when the key itself is missing, so a Failure
            // needs both provider keys to be absent; one installed provider is enough to pass.
            if (Registry.GetValue(Path.Combine(CSPKey, @"Microsoft Base Smart Card Crypto Provider"), string.Empty, string.Empty) == null &&
                Registry.GetValue(Path.Combine(CSPKey, @"Microsoft Enhanced RSA and AES Cryptographic Provider"), string.Empty, string.Empty) == null)
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Explanation = Resources.SelfSignedCertificates_CSPNotinstalled,
                    Resolution = Resources.SelfSignedCertificates_CSPNotinstalled_Resolution,
                    KnowledgeBaseId = "MT109501"
                };
            }

            // The makecert.exe check runs only during installation and upgrade; Monitoring and
            // OnDemand runs skip straight to the store test.
            if (context.Scenario != SuiteExecutionScenario.Monitoring && context.Scenario != SuiteExecutionScenario.OnDemand)
            {
                string makecertPath;
                FileVersionInfo makecertVersionInfo;
                try
                {
                    DravonixHelper.GetInstallPath();
                    // The tool is looked up in the product install directory, and a missing file
                    // ends the check with a Failure.
                    makecertPath = Path.Combine(DravonixHelper.GetInstallPath(), "makecert.exe");
                    makecertVersionInfo = FileVersionInfo.GetVersionInfo(makecertPath);
                }
                catch (FileNotFoundException)
                {
                    return new DiagnosticResult
                    {
                        CurrentStatus = DiagnosticStatus.Failure,
                        Explanation = Resources.SelfSignedCertificates_NoMakecert,
                        Resolution = Resources.SelfSignedCertificates_NoMakecert_Resolution,
                        KnowledgeBaseId = "MT109501"
                    };
                }
                Version makecertVersion = new Version(makecertVersionInfo.ProductVersion);

                if (makecertVersion < new Version("4.5.0.0"))
                {
                    return new DiagnosticResult
                    {
                        CurrentStatus = DiagnosticStatus.Failure,
                        Explanation = Resources.SelfSignedCertificates_OldMakecert,
                        Resolution = Resources.SelfSignedCertificates_OldMakecert_Resolution,
                        KnowledgeBaseId = "MT109501"
                    };
                }
            }

            try
            {
                // Opening the LocalMachine My store with ReadWrite tests write permission; any
                // exception while opening it becomes the access-denied Failure.
                X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
            }
            catch (Exception)
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Explanation = Resources.SelfSignedCertificates_SystemCertificatesDeny,
                    Resolution = Resources.SelfSignedCertificates_SystemCertificatesDeny_Resolution,
                    KnowledgeBaseId = "MT109501"
                };
            }

            return Success(Resources.SelfSignedCertificates_Success);
        }

        
        [DiagnosticAttribute(typeof(Resources), "CryptographyOidLookup", ExecutionOptions = SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade | SuiteExecutionScenarioOptions.Monitoring,
            PreflightRole = PreflightSuiteRole.Both, Priority = 2)]
        public IDiagnosticResult CryptographyOidLookup()
        {
            // The measurement runs first and DiagnoseMeasurement then turns its outcome into the
            // result, so the two calls keep this order.
            OidLookupInvoker lookupInvoker = new OidLookupInvoker();
            lookupInvoker.RunIsolatedMeasurement();
            return lookupInvoker.DiagnoseMeasurement();
        }

        [DiagnosticAttribute(typeof(Resources), "CRLDiagnosticSuite_PublishersCertificateRevocation",
                             ExecutionOptions = SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade | SuiteExecutionScenarioOptions.Monitoring,
                             KnowledgeBaseId = "5301", Priority = 3)]
        public IDiagnosticResult PublishersCertificateRevocation()
        {
            // Each entry returned is listed in the warning text on its own line below the header.
            var misconfiguredUsers = PublisherCertificateRevocation.GetMisconfiguredUsers();

            if (misconfiguredUsers.Any())
            {
                string explanation = Resources.CRLDiagnosticSuite_PublishersCertificateRevocation_Warning_Header +
                    Environment.NewLine + string.Join(Environment.NewLine,misconfiguredUsers);

                // This result sets the numeric KnowledgeBaseArticleNumber instead of the string
                // KnowledgeBaseId used by the other checks.
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = explanation,
                    Resolution = Resources.CRLDiagnosticSuite_PublishersCertificateRevocation_Warning_Resolution,
                    KnowledgeBaseArticleNumber = 5301
                };
            }

            return Success(Resources.CRLDiagnosticSuite_PublishersCertificateRevocation_Success);
        }


        /// <summary>
        /// No ExecutionOptions are set, so the scenarios in which this check runs come from the
        /// attribute defaults.
        /// </summary>
        [DiagnosticAttribute(typeof(Resources), "CRLDiagnosticSuite_Ssl2Enabled")]
        public IDiagnosticResult IsSsl2Allowed()
        {
            if (SecurityProtocols.IsSsl2Allowed())
            {
                return new DiagnosticResult
                                 {
                                     CurrentStatus = DiagnosticStatus.Warning,
                                     Explanation = Resources.CRLDiagnosticSuite_Ssl2Enabled_Warning,
                                     Resolution = Resources.CRLDiagnosticSuite_Ssl2Enabled_Resolution
                                 };
            }
            return Success(Resources.CRLDiagnosticSuite_Ssl2Enabled_Success);
        }

        [DiagnosticAttribute(typeof(Resources), "SystemDepPolicyCheck", ExecutionOptions =
            SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade,
            Priority = 3)]
        public IDiagnosticResult SystemDepPolicyCheck()
        {
            // Only the OptOut policy value gives the warning; every other DEP policy value passes.
            if (GetSystemDEPPolicy() == OptOutDepSystemPolicy)
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = Resources.SystemDepPolicyCheck_Failed,
                    KnowledgeBaseId = "MT87566"
                };
            }

            return Success(Resources.SystemDepPolicyCheck_Passed);
        }

        [DiagnosticAttribute(typeof(Resources), "EmetServiceCheck", ExecutionOptions =
            SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade,
            Priority = 3)]
        public IDiagnosticResult EmetServiceCheck()
        {
            // Looks up the service by exact, case-sensitive name among all installed services.
            ServiceController emetService = ServiceController.GetServices()
                .FirstOrDefault(s => s.ServiceName == @"EMET_Service");

            if (emetService == null)
            {
                return Success(Resources.EmetServiceCheck_Passed_ServiceAbsent);
            }

            // Only a running service gives the warning; a service that is installed but stopped or
            // paused passes.
            if (emetService.Status == ServiceControllerStatus.Running)
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = Resources.EmetServiceCheck_Failed,
                    KnowledgeBaseId = "MT87572"
                };
            }

            return Success(Resources.EmetServiceCheck_Passed_ServiceNotRunning);
        }

        [DiagnosticAttribute(typeof(Resources), "LIBCODE_YM0_31", Priority = 2,
            ExecutionOptions = SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade)]
        public IDiagnosticResult CheckTls1_0Status()
        {
            // Each helper result is nullable: true or false when a registry value is set, and null
            // when it is not. IsTlsEnabled turns the four results into one decision.
            var isEnabledServer = DravonixHelper.CheckIfFeatureEnabled(TLS1_0ServerRegistryKey);
            var isEnabledClient = DravonixHelper.CheckIfFeatureEnabled(TLS1_0ClientRegistryKey);
            var isServerDisabled = DravonixHelper.CheckIfFeatureDisabledByDefault(TLS1_0ServerRegistryKey);
            var isClientDisabled = DravonixHelper.CheckIfFeatureDisabledByDefault(TLS1_0ClientRegistryKey);
            // For TLS 1.0 a disabled protocol is the good outcome, so enabled gives a Warning that
            // recommends setting the value to "0".
            if (!IsTlsEnabled(isEnabledServer, isEnabledClient, isServerDisabled, isClientDisabled))
            {
                return Success(Resources.CRLDiagnosticSuite_TLS_Disabled, TLS1_0String);
            }
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                KnowledgeBaseId = "MT87575",
                Explanation = string.Format(Resources.CRLDiagnosticSuite_TLS_Enabled, TLS1_0String) + Resources.CRLDiagnosticSuite_TLS_RecommendDisable,
                Resolution = string.Format(Resources.CRLDiagnosticSuite_TLS_Resolution, TLS1_0String, TLS_Disable),
            };
        }

        [DiagnosticAttribute(typeof(Resources), "LIBCODE_YM0_32", Priority = 2, ExecutionOptions =
            SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade,
            MinVersionString = "2016.2")]
        public IDiagnosticResult CheckTls1_1Status()
        {
            var isEnabledServer = DravonixHelper.CheckIfFeatureEnabled(TLS1_1ServerRegistryKey);
            var isEnabledClient = DravonixHelper.CheckIfFeatureEnabled(TLS1_1ClientRegistryKey);
            var isServerDisabled = DravonixHelper.CheckIfFeatureDisabledByDefault(TLS1_1ServerRegistryKey);
            var isClientDisabled = DravonixHelper.CheckIfFeatureDisabledByDefault(TLS1_1ClientRegistryKey);
            // Same rule as TLS 1.0: when TLS 1.1 is enabled, the result is a Warning that
            // recommends disabling it.
            if (!IsTlsEnabled(isEnabledServer, isEnabledClient, isServerDisabled, isClientDisabled))
            {
                return Success(Resources.CRLDiagnosticSuite_TLS_Disabled, TLS1_1String);
            }

            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                KnowledgeBaseId = "MT87575",
                Explanation = string.Format(Resources.CRLDiagnosticSuite_TLS_Enabled, TLS1_1String) + Resources.CRLDiagnosticSuite_TLS_RecommendDisable,
                Resolution = string.Format(Resources.CRLDiagnosticSuite_TLS_Resolution, TLS1_1String, TLS_Disable)
            };
        }

        [DiagnosticAttribute(typeof(Resources), "LIBCODE_YM0_33", Priority = 2, ExecutionOptions =
            SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade,
            MinVersionString = "2016.1", PreflightRole = PreflightSuiteRole.Both,
            KnowledgeBaseId = "MT87575")]
        public IDiagnosticResult CheckTls12Status()
        {
            var isEnabledServer = DravonixHelper.CheckIfFeatureEnabled(TLS1_2ServerRegistryKey);
            var isEnabledClient = DravonixHelper.CheckIfFeatureEnabled(TLS1_2ClientRegistryKey);
            var isServerDisabled = DravonixHelper.CheckIfFeatureDisabledByDefault(TLS1_2ServerRegistryKey);
            var isClientDisabled = DravonixHelper.CheckIfFeatureDisabledByDefault(TLS1_2ClientRegistryKey);
            // The polarity is the reverse of the 1.0 and 1.1 checks: TLS 1.2 being enabled is the
            // success case, and being disabled is a Failure that recommends "1".
            if (IsTlsEnabled(isEnabledServer, isEnabledClient, isServerDisabled, isClientDisabled))
            {
                int version = DravonixHelper.GetCoreVersion();
                var message = string.Format(Resources.CRLDiagnosticSuite_TLS_Enabled, TLS1_2String);
                // The core version is a plain integer, and the extra note is added only for values
                // from 2016_01_01 to 2016_01_03 inclusive.
                if (version >= 2016_01_01 && version <= 2016_01_03)
                {
                    message += Resources.LIBCODE_YM0_37; 
                }
                return Success(message);
            }
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Failure,
                KnowledgeBaseId = "MT87575",
                Explanation = string.Format(Resources.CRLDiagnosticSuite_TLS_Disabled, TLS1_2String),
                Resolution = string.Format(Resources.CRLDiagnosticSuite_TLS_Resolution, TLS1_2String, TLS_Enable)
            };
        }

        /// <summary>
        /// Returns true only when no side is explicitly disabled and every side without a value is
        /// not disabled by default. Examples: server true, client true gives true; server true,
        /// client null, client disabled-by-default false gives true; server false with anything
        /// else gives false, because no clause allows an explicit false; both null with server
        /// disabled-by-default true gives false.
        /// </summary>
        internal bool IsTlsEnabled(bool? isServerEnabled, bool? isClientEnabled, bool? isServerDisabledByDefault, bool? isClientDisabledByDefault)
        {
            //- If either the client or the server are disabled, the protocol won't be used.
            //- If either the client or the server are undefined, the protocol will be used only if it’s not disabled by default. The list above details how each protocol is disabled by default.
            //- Else, the protocol will be used.
            return (isServerEnabled == true && isClientEnabled == true) ||
                (isServerEnabled == true && isClientEnabled == null && isClientDisabledByDefault != true) ||
                (isClientEnabled == true && isServerEnabled == null && isServerDisabledByDefault != true) ||
                (isServerEnabled == null && isClientEnabled == null && isServerDisabledByDefault != true && isClientDisabledByDefault != true);
        }

        [DiagnosticAttribute(typeof(Resources), "CRLDiagnosticSuite_SHAEnabled", KnowledgeBaseId = "MT89947",
            ExecutionOptions = SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade, Priority = 1)]
        public IDiagnosticResult IsSHAEnabled()
        {
            // Only an explicit false from the helper gives the warning; any other result counts as
            // enabled.
            var enabled = DravonixHelper.CheckIfSHAEnabled();
            if (enabled != false)
            {
                return Success(Resources.CRLDiagnosticSuite_SHAEnabled_Success);
            }
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                KnowledgeBaseId = "MT89947",
                Explanation = Resources.CRLDiagnosticSuite_SHAEnabled_Warning,
                Resolution = Resources.CRLDiagnosticSuite_SHAEnabled_Resolution,
            };
        }

        [DiagnosticAttribute(typeof(Resources), "FIPS_Settings_State",
            PreflightRole = PreflightSuiteRole.Both,
            ExecutionOptions = SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade | SuiteExecutionScenarioOptions.Monitoring,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck", Priority = 3)]
        public IDiagnosticResult IsFipsEnabledForCurrentEngine()
        {
            // The engine's FIPS flag from the configuration is compared with the flag stored in
            // the database for the same engine. A match passes and reports the shared state; a
            // mismatch warns and names both states.
            bool fipsFlagFromConfigFile = FIPSHelper.FIPSRestrictionEnabled;
            bool fipsFlagFromDatabase = new FipsDal().IsFipsEnabledForCurrentEngine();

            if (fipsFlagFromConfigFile == fipsFlagFromDatabase)
            {
                string settingsState = fipsFlagFromConfigFile ? Resources.FIPS_Enabled : Resources.FIPS_Disabled;
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Success,
                    Explanation = string.Format(Resources.FIPS_Both_Settings_TheSame, settingsState),
                };
            }

            // The two states are reported separately so the warning shows which source says
            // enabled and which says disabled.
            string fipsInConfigFile = fipsFlagFromConfigFile ? Resources.FIPS_Enabled : Resources.FIPS_Disabled;
            string fipsInDatabase = fipsFlagFromDatabase ? Resources.FIPS_Enabled : Resources.FIPS_Disabled;
            return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = string.Format(Resources.FIPS_Settings_Are_Differ, fipsInConfigFile, fipsInDatabase),
                    Resolution = Resources.FIPS_Warn_Resolution,
                    HelpLoaderModule = "orionplatform",
                    HelpLoaderTopic = "DravonixCoreAG_EnablingFIPS",
                };
        }

        /// <summary>
        /// Looks at every engine whose ServerType is "primary", compared case-insensitively. It
        /// passes when all of them agree, whether FIPS is on or off, and warns when they are mixed.
        /// Example: A with FIPS off and B with FIPS on gives a warning that lists only "A".
        /// </summary>
        [DiagnosticAttribute(typeof(Resources), "CheckFIPSMode", ExecutionOptions =
                    SuiteExecutionScenarioOptions.ProductInstallation | SuiteExecutionScenarioOptions.ProductUpgrade)]
        public IDiagnosticResult CheckFIPSStatusForAllMachines()
        {
            string pollerNames = string.Empty;

            IEngineDAL engineDal = new EngineDAL();
            // The filter is deferred, so each All and Select below enumerates the returned engine
            // list again.
            var engines = engineDal.GetEngines().Where(e => "primary".Equals(e.ServerType, StringComparison.OrdinalIgnoreCase));

            // All returns true on an empty sequence, so with no primary engines this branch
            // returns Success with an empty name list.
            bool fipsDisabled = engines.All(e => e.FIPSModeEnabled == false);

            if (fipsDisabled)
            {
                pollerNames = string.Join(", ", engines.Select(e => e.ServerName));
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Success,
                    Explanation = string.Format(Resources.CheckFIPSDisabledMessage, pollerNames),
                    HelpLoaderModule = "orionplatform",
                    HelpLoaderTopic = "DravonixCoreAG_EnablingFIPS",
                };
            }

            // Checked only after the all-disabled test, so a true result here means every primary
            // engine has FIPS on.
            bool fipsEnabled = engines.All(e => e.FIPSModeEnabled);

            if (fipsEnabled)
            {
                pollerNames = string.Join(", ", engines.Select(e => e.ServerName));
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Success,
                    Explanation = string.Format(Resources.CheckFIPSEnabledMessage, pollerNames),
                    HelpLoaderModule = "orionplatform",
                    HelpLoaderTopic = "DravonixCoreAG_EnablingFIPS",
                };
            }

            // In the mixed case only the engines with FIPS off are named, and the disabled-message
            // resource is reused under a Warning status.
            pollerNames = string.Join(", ", engines.Where(e => e.FIPSModeEnabled == false).Select(e => e.ServerName));
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                Explanation = string.Format(Resources.CheckFIPSDisabledMessage, pollerNames),
                HelpLoaderModule = "orionplatform",
                HelpLoaderTopic = "DravonixCoreAG_EnablingFIPS",
            };

        }
        /// <summary>
        /// Shared logger, used here to record the DisableRootAutoUpdate state that
        /// VerifyCRLUpdateFeasibility reads.
        /// </summary>
        private static readonly Log _log = new Log();
        /// <summary>
        /// Win32 call that returns the system-wide DEP policy as an integer, which
        /// SystemDepPolicyCheck compares with OptOutDepSystemPolicy.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetSystemDEPPolicy();
    }
}
