/*
 * Runs a set of Windows host checks, each reported as a diagnostic result: root certificate
 * auto-update, self-signed certificate prerequisites, OID lookup timing, publisher revocation
 * settings, SSL 2 and TLS 1.0/1.1/1.2 state, the system DEP policy, a running service, and SHA-2
 * support. Each public method marked with the Diagnostic attribute is an independent entry point.
 * It reads the registry, the local certificate store, the service list, or the information
 * service, and maps what it finds to Success, Warning or Failure. The only state the methods share
 * is the constant registry paths and the static logger. The three TLS checks all pass their four
 * registry readings through IsTlsEnabled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Text;
using Microsoft.Win32;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.HighAvailability;
using ValteMex.Orion.ActiveDiagnostics.Core.WindowsSecurityInfrastructure;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using PublisherCertificateRevocation = ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure.PublisherCertificateRevocation;
using SecurityProtocols = ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure.SecurityProtocols;
using CRLDiagnosticSuiteBase = ValteMex.Orion.ActiveDiagnostics.Engine.Suites.CRLDiagnosticSuiteBase;
using TurnOffRootUpdates = ValteMex.Orion.ActiveDiagnostics.Engine.Suites.TurnOffRootUpdates;

[assembly: DiagnosticPlugin("Core")]

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    /// <summary>
    /// The attribute binds the suite to a resource key in Resources, so the suite's display text
    /// comes from the resource table rather than from this code.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "LIBCODE_PS0_42")]
	public class CRLDiagnosticSuite : CRLDiagnosticSuiteBase
	{
		/// <summary>
		/// Compared with the value returned by GetSystemDEPPolicy; only an exact match raises the
		/// warning in SystemDepPolicyCheck.
		/// </summary>
		private const int OptOutDepSystemPolicy = 3;
		/// <summary>
		/// Each TLS version has a Server key and a Client key under the same SCHANNEL protocol
		/// path, and IsTlsEnabled needs both readings from each pair.
		/// </summary>
		private const string TLS1_0ServerRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.0\Server";
		private const string TLS1_1ServerRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.1\Server";
		private const string TLS1_2ServerRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.2\Server";
		private const string TLS1_0ClientRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.0\Client";
		private const string TLS1_1ClientRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.1\Client";
		private const string TLS1_2ClientRegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.2\Client";
		/// <summary>
		/// Version labels that are substituted into the shared TLS resource format strings, so one
		/// format string can serve all three versions.
		/// </summary>
		private const string TLS1_0String = "1.0";
		private const string TLS1_1String = "1.1";
		private const string TLS1_2String = "1.2";
		/// <summary>
		/// Full hive-qualified path, as Registry.GetValue expects; a provider name is appended with
		/// Path.Combine to address one provider key.
		/// </summary>
		private const string CSPKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography\Defaults\Provider";
		/// <summary>
		/// Static and shared by every check in the suite, including the static helpers.
		/// </summary>
		private static readonly Log _log = new Log();

		/// <summary>
		/// Native call with no arguments; its integer result is compared directly against
		/// OptOutDepSystemPolicy.
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern int GetSystemDEPPolicy();

		[Diagnostic(typeof(Resources), "LIBCODE_PS0_43",
			ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade | SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair,
			KnowledgeBaseId = "MT2368",
			DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections",
			PreflightRole = PreflightSuiteRole.Manual, Priority = 2)]
		public IDiagnosticResult VerifyCRLUpdateFeasibility()
		{
			// A standby poller is reported as Success with a skip message, and no registry, update
			// or timing checks run.
			if (HighAvailabilityHelper.IsPollerStandby())
			{
				return Success(Resources.AutomaticRootCertifUpdatesCheck_Skip);
			}

			StringBuilder details = new StringBuilder();
			// Remains NotConfigured when the policy key or the value is absent, and NotConfigured
			// takes the same branch as an explicit Disabled further down.
			TurnOffRootUpdates ro = TurnOffRootUpdates.NotConfigured;

			using (RegistryKey registryKey2 = Registry.LocalMachine.OpenSubKey(
				@"SOFTWARE\Policies\Microsoft\SystemCertificates\AuthRoot", true))
			{
				// A missing policy key returns null rather than throwing, so ro keeps
				// NotConfigured.
				if (registryKey2 != null)
				{
					object ro3 = registryKey2.GetValue("DisableRootAutoUpdate");
					// Any stored value other than 1 is read as Disabled. For example, 0 gives
					// Disabled and 1 gives Enabled, which here means auto-update is turned off.
					if (ro3 != null)
					{
						// "DisableRootAutoUpdate", if exists,
						// can have values either "0" (enabled) or "1" (turned off)
						if ((int) ro3 == 1)
						{
							ro = TurnOffRootUpdates.Enabled;
						}
						else
						{
							ro = TurnOffRootUpdates.Disabled;
						}

						_log.DebugFormat("Root Certificate Updates is \"{0}\"",
							ro == TurnOffRootUpdates.Enabled ? "Turned off" : "Enabled");
					}
				}
			}

			// Only when updates are not turned off do the installation, reachability and timing
			// checks matter. An Enabled policy falls through to the final Success.
			if (ro == TurnOffRootUpdates.NotConfigured || ro == TurnOffRootUpdates.Disabled)
			{
				// Not configured and not installed ends in Success, with no reachability check.
				// The explicit Disabled case skips the installation test.
				if (ro == TurnOffRootUpdates.NotConfigured && !IsRootAutoUpdateInstalled())
				{
					details.AppendLine(Resources.LIBCODE_PS0_44);
					details.AppendLine(Resources.LIBCODE_PS0_45);
					details.AppendLine(Resources.LIBCODE_PS0_46);
					return Success(details.ToString());
				}

				if (ro == TurnOffRootUpdates.NotConfigured)
				{
					details.AppendLine(Resources.LIBCODE_PS0_47);
				}
				else if (ro == TurnOffRootUpdates.Disabled)
				{
					details.AppendLine(Resources.LIBCODE_PS0_48);
				}

				// Failing to reach the update source yields a Warning. Its text includes the state
				// line appended above plus two further resource lines.
				if (!IsWindowsUpdateAccessible())
				{
					details.AppendLine(Resources.LIBCODE_PS0_49);
					details.AppendLine(Resources.LIBCODE_PS0_50);

					var warning = Warning(details.ToString());
					warning.KnowledgeBaseId = "MT2368";
					return warning;
				}

				// The timing warning carries only the single resource text, not the lines
				// collected so far in details.
				if (RootCausedSlowness())
				{
					var warning = Warning(Resources.LIBCODE_PS0_50);
					warning.KnowledgeBaseId = "MT2368";
					return warning;
				}

				details.AppendLine(Resources.LIBCODE_PS0_52);
				details.AppendLine(Resources.LIBCODE_PS0_46);
				return Success(details.ToString());
			}

			// Reached only when the policy value was 1, i.e. automatic root updates are turned off
			// by policy.
			details.AppendLine(Resources.LIBCODE_PS0_53);
			details.AppendLine(Resources.LIBCODE_PS0_46);

			return Success(details.ToString());
		}

		/// <summary>
		/// Times a minimal one-row query over a fresh system connection to the information service.
		/// The wall-clock total, connection setup included, is compared against a fixed threshold.
		/// </summary>
		private static bool RootCausedSlowness()
		{
			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();

			using (var cn = InformationServiceConnectionProvider.CreateSystemConnectionV3())
			{
				using (var cmd = new InformationServiceCommand("SELECT Top 1 FullName FROM Metadata.Entity", cn))
				{
					using (var reader = cmd.ExecuteReader())
					{
						if (reader.Read())
						{
							// Forces the first column of the row to be read so the timing covers
							// fetching data, not just executing the command; the string itself is
							// discarded.
							reader[0].ToString();
						}
					}
				}
			}

			stopWatch.Stop();
			_log.DebugFormat("Query runing taken {0} milliseconds.", stopWatch.ElapsedMilliseconds);
			// The comparison is strict. With 15000 ms elapsed the result is false, and with 15001
			// ms it is true.
			const int executionThreshold = 15 * 1000;

			return stopWatch.ElapsedMilliseconds > executionThreshold;
		}

		private static bool IsRootAutoUpdateInstalled()
		{
			// On OS major version 6 and above the component is taken as present without any
			// registry lookup.
			if (Environment.OSVersion.Version.Major >= 6)
			{
				return true;
			}

			bool isInstalled = false;
			// The second key is consulted only when this first key is missing. If this key exists
			// without the value, the result stays false.
			using (RegistryKey registryKey =
				Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\OC Manager\Subcomponents", true))
			{
				if (registryKey != null)
				{
					object val = registryKey.GetValue("rootautoupdate");
					if (val != null)
					{
						// Only the value 1 counts as installed; 0 or any other integer leaves
						// false.
						isInstalled = (int) val == 1;
					}
				}
				else
				{
					using (RegistryKey registryKey2 =
						Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\OC Setup\Components", true))
					{
						if (registryKey2 != null)
						{
							object val = registryKey2.GetValue("rootautoupdate");
							if (val != null)
							{
								isInstalled = (int)val == 1;
							}
						}
					}                    
				}
			}
			return isInstalled;
		}

		/// <summary>
		/// Diagnostic for Self Signed Certificate Creating.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		[Diagnostic(typeof(Resources), "SelfSignedCertificates", ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade | SuiteExecutionScenarioOptions.Fresh | SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair,
			PreflightRole = PreflightSuiteRole.Upgrade, Priority = 1, KnowledgeBaseId = "MT109501")]
		public IDiagnosticResult SelfSignedCetrificateCreating(ISuiteExecutionContext context)
		{
			// Reading the default value with a non-null default means null comes back only when
			// the provider key itself is missing. Failure requires both providers to be absent;
			// either one alone satisfies the check.
			if (Registry.GetValue(Path.Combine(CSPKey, "Microsoft Base Smart Card Crypto Provider"), string.Empty, string.Empty) == null
				&& Registry.GetValue(Path.Combine(CSPKey, "Microsoft Enhanced RSA and AES Cryptographic Provider"), string.Empty, string.Empty) == null)
			{
				// Registry keys was not found. It means that CSP is not installed.
				return new DiagnosticResult {
					CurrentStatus = DiagnosticStatus.Failure,
					Explanation = Resources.SelfSignedCertificates_CSPNotinstalled,
					Resolution = Resources.SelfSignedCertificates_CSPNotinstalled_Resolution,
					KnowledgeBaseId = "MT109501"
				};
			}

			// The executable version check runs only for scenarios other than Fresh and Upgrade;
			// those two go straight to the certificate store test.
			if (context.Scenario != SuiteExecutionScenario.Fresh && context.Scenario != SuiteExecutionScenario.Upgrade)
			{
				FileVersionInfo fileVersionInfo;
				try
				{
					OrionHelper.GetInstallPath();//make sure we have path to app
					// Only FileNotFoundException is turned into a result here. Any other exception
					// from the path lookup or version read leaves this method.
					fileVersionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(OrionHelper.GetInstallPath(), "makecert.exe"));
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

				var coreMakecertVersion = new Version(fileVersionInfo.ProductVersion);
				if (coreMakecertVersion < new Version("4.5.0.0"))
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
				// Opening the local machine personal store for read and write is the test itself.
				// Any exception, whatever its type, is reported as denied access.
				var my = new X509Store(StoreName.My, StoreLocation.LocalMachine);
				my.Open(OpenFlags.ReadWrite);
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
		
		[Diagnostic(typeof(Resources), "CryptographyOidLookup", 
			ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade | SuiteExecutionScenarioOptions.ConfigurationChecks |
			SuiteExecutionScenarioOptions.PollerDependancyRepair,
			PreflightRole = PreflightSuiteRole.Manual, Priority = 2)]
		public IDiagnosticResult CryptographyOidLookup()
		{
			// Measurement runs first and diagnosis second, and the suite returns whatever result
			// the invoker produces.
			var invoker = new OidLookupInvoker();
			invoker.RunIsolatedMeasurement();
			return invoker.DiagnoseMeasurement();
		}

		[Diagnostic(typeof(Resources), "CRLDiagnosticSuite_PublishersCertificateRevocation", ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade | SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair, KnowledgeBaseId = "5301", Priority = 3)]
		public IDiagnosticResult PublishersCertificateRevocation()
		{
			// The check is driven entirely by this list: empty means Success, and any entry
			// produces a Warning.
			var misconfiguredUsers = PublisherCertificateRevocation.GetMisconfiguredUsers();

			if (misconfiguredUsers.Any())
			{
				// The header is followed by one entry per line. For two entries A and B the text
				// is header, newline, A, newline, B.
				var explanation = Resources.CRLDiagnosticSuite_PublishersCertificateRevocation_Warning_Header + Environment.NewLine + string.Join(Environment.NewLine, misconfiguredUsers);
				// The article number is set here as a number through KnowledgeBaseArticleNumber,
				// not through the string KnowledgeBaseId used by the other checks.
				return new DiagnosticResult
				{
					KnowledgeBaseArticleNumber = 5301,
					CurrentStatus = DiagnosticStatus.Warning,
					Explanation = explanation,
					Resolution = Resources.CRLDiagnosticSuite_PublishersCertificateRevocation_Warning_Resolution
				};
			}

			return Success(Resources.CRLDiagnosticSuite_PublishersCertificateRevocation_Success);
		}

		/// <summary>
		/// No ExecutionOptions or Priority are given, so this check runs with whatever the
		/// attribute supplies by default.
		/// </summary>
		[Diagnostic(typeof(Resources), "CRLDiagnosticSuite_Ssl2Enabled")]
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

		[Diagnostic(typeof(Resources), "SystemDepPolicyCheck",
			ExecutionOptions =
				SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair,
			Priority = 3)]
		public IDiagnosticResult SystemDepPolicyCheck()
		{
			// Any policy value other than the opt-out constant passes, and a Warning is returned
			// without a Resolution text.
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

		[Diagnostic(typeof(Resources), "EmetServiceCheck",
			ExecutionOptions =
				SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair,
			Priority = 3)]
		public IDiagnosticResult EmetServiceCheck()
		{
			// The service is matched by exact, case-sensitive service name.
			var emetService = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == "EMET_Service");
			// An absent service passes, and so does a present service in any state other than
			// Running.
			if (emetService == null)
			{
				return Success(Resources.EmetServiceCheck_Passed_ServiceAbsent);
			}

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



        [Diagnostic(typeof(Resources), "LIBCODE_YM0_31", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair)]
        public IDiagnosticResult CheckTls1_0Status()
        {
            // Each helper returns a nullable flag, so a setting can be true, false, or not
            // defined. IsTlsEnabled treats not defined as the default, not as false.
            bool? isServerEnabled = OrionHelper.CheckIfFeatureEnabled(TLS1_0ServerRegistryKey);
            bool? isClientEnabled = OrionHelper.CheckIfFeatureEnabled(TLS1_0ClientRegistryKey);
            bool? isServerDisabledByDefault = OrionHelper.CheckIfFeatureDisabledByDefault(TLS1_0ServerRegistryKey);
            bool? isClientDisabledByDefault = OrionHelper.CheckIfFeatureDisabledByDefault(TLS1_0ClientRegistryKey);

            if (IsTlsEnabled(isServerEnabled, isClientEnabled, isServerDisabledByDefault, isClientDisabledByDefault))
            {
                return Success(string.Format(Resources.CRLDiagnosticSuite_TLS_Success, TLS1_0String));
            }

            // When TLS 1.0 is not enabled, core versions at or above the threshold get a Warning
            // with a dedicated explanation; older versions get a Failure.
            if (OrionHelper.GetCoreVersion() >= 20180201)
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    KnowledgeBaseId = "MT87575",
                    Explanation = Resources.CRLDiagnosticSuite_TLS1_0Pacman_Warning,
                    Resolution = string.Format(Resources.CRLDiagnosticSuite_TLS_Resolution, TLS1_0String)
                };
            }

            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Failure,
                KnowledgeBaseId = "MT87575",
                Explanation = string.Format(Resources.CRLDiagnosticSuite_TLS_Failure, TLS1_0String),
                Resolution = string.Format(Resources.CRLDiagnosticSuite_TLS_Resolution, TLS1_0String)
            };
        }

        [Diagnostic(typeof(Resources), "LIBCODE_YM0_32", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair, MinVersionString = "2016.2")]
        public IDiagnosticResult CheckTls1_1Status()
        {
            bool? isServerEnabled = OrionHelper.CheckIfFeatureEnabled(TLS1_1ServerRegistryKey);
            bool? isClientEnabled = OrionHelper.CheckIfFeatureEnabled(TLS1_1ClientRegistryKey);
            bool? isServerDisabledByDefault = OrionHelper.CheckIfFeatureDisabledByDefault(TLS1_1ServerRegistryKey);
            bool? isClientDisabledByDefault = OrionHelper.CheckIfFeatureDisabledByDefault(TLS1_1ClientRegistryKey);
            
            if (IsTlsEnabled(isServerEnabled, isClientEnabled, isServerDisabledByDefault, isClientDisabledByDefault))
            {
                return Success(string.Format(Resources.CRLDiagnosticSuite_TLS_Success, TLS1_1String));
            }
            
            // TLS 1.1 being unavailable is only ever a Warning, whatever the core version.
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                KnowledgeBaseId = "MT87575",
                Explanation = string.Format(Resources.CRLDiagnosticSuite_TLS_Failure, TLS1_1String),
                Resolution = string.Format(Resources.CRLDiagnosticSuite_TLS_Resolution, TLS1_1String)
            };
        }

        [Diagnostic(typeof(Resources), "LIBCODE_YM0_33", ExecutionOptions = SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair, MinVersionString = "2016.1", Priority = 2,
            PreflightRole = PreflightSuiteRole.Manual, KnowledgeBaseId = "MT87575")]
        public IDiagnosticResult CheckTls12Status()
        {
            bool? isServerEnabled = OrionHelper.CheckIfFeatureEnabled(TLS1_2ServerRegistryKey);
            bool? isClientEnabled = OrionHelper.CheckIfFeatureEnabled(TLS1_2ClientRegistryKey);
            bool? isServerDisabledByDefault = OrionHelper.CheckIfFeatureDisabledByDefault(TLS1_2ServerRegistryKey);
            bool? isClientDisabledByDefault = OrionHelper.CheckIfFeatureDisabledByDefault(TLS1_2ClientRegistryKey);

            if (IsTlsEnabled(isServerEnabled, isClientEnabled, isServerDisabledByDefault, isClientDisabledByDefault))
            {
                int coreVersion = OrionHelper.GetCoreVersion();
                // Inside the inclusive core version range, the success text gets an extra resource
                // sentence; outside it the plain success text is used.
                var tls12SuccessString = (coreVersion >= 20160101 && coreVersion <= 20160103) ? 
                    string.Format(Resources.CRLDiagnosticSuite_TLS_Success, TLS1_2String) + Resources.LIBCODE_YM0_37 :
                    string.Format(Resources.CRLDiagnosticSuite_TLS_Success, TLS1_2String);

                return Success(tls12SuccessString);
            }

            // Unlike TLS 1.1, a disabled TLS 1.2 is reported as a Failure.
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Failure,
                KnowledgeBaseId = "MT87575",
                Explanation = string.Format(Resources.CRLDiagnosticSuite_TLS_Failure, TLS1_2String),
                Resolution = string.Format(Resources.CRLDiagnosticSuite_TLS_Resolution, TLS1_2String)
            };
        }



        /// <summary>
        /// Enabled is true if any one of four cases holds. For example, a server enabled and a
        /// client undefined with client DisabledByDefault null gives true, but the same case with
        /// client DisabledByDefault true gives false. Any explicit false on either Enabled flag
        /// makes the first three cases fail. Such a false flag also rules out the fourth case,
        /// which needs both flags undefined, so the result is false.
        /// </summary>
        internal bool IsTlsEnabled(bool? isServerEnabled, bool? isClientEnabled, bool? isServerDisabledByDefault, bool? isClientDisabledByDefault)
        {
            // there are following configurations where we can say that feature is enabled:
            // both server and client are enabled explicitly (even if theirs disabled by default flags are inconsistent)
            // server is enabled and client feature is not defined and client disabled flag is not presented (default for client is not disabled)
            // client is enabled and server feature is not defined and server disabled flag is not presented (default for server is not disabled)
            // neither server or client features are defined and client and server disabled flags are false or not presented (default for both is not disabled)
            return (isServerEnabled == true && isClientEnabled == true)
                   || (isServerEnabled == true && isClientEnabled == null && isClientDisabledByDefault != true)
                   || (isClientEnabled == true && isServerEnabled == null && isServerDisabledByDefault != true)
                   || (isServerEnabled == null && isClientEnabled == null && isServerDisabledByDefault != true && isClientDisabledByDefault != true);
        }

        [Diagnostic(typeof(Resources), "CRLDiagnosticSuite_SHAEnabled", KnowledgeBaseId = "MT89947", ExecutionOptions = SuiteExecutionScenarioOptions.ConfigurationChecks | SuiteExecutionScenarioOptions.PollerDependancyRepair, Priority = 1)]
        public IDiagnosticResult IsSHAEnabled()
        {
            // The comparison with false means an undetermined result (null) counts as success.
            // Only an explicit false produces the Warning.
            bool? isSHA2Enabled = OrionHelper.CheckIfSHAEnabled();
            if (isSHA2Enabled != false)
            {
                return Success(Resources.CRLDiagnosticSuite_SHAEnabled_Success);
            }

            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                KnowledgeBaseId = "MT89947",
                Explanation = Resources.CRLDiagnosticSuite_SHAEnabled_Warning,
                Resolution = Resources.CRLDiagnosticSuite_SHAEnabled_Resolution
            };
        }
	}
}
