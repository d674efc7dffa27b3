/*
 * Runs a set of health checks on the local Windows machine and its sibling servers, and returns
 * each outcome as a success, warning, error or failure result. The checks read the registry, query
 * WMI, inspect running processes and ask helper classes about installed software and framework
 * versions. The domain controller check tries a fast registry lookup first. Only when that is
 * inconclusive does it fall back on WMI and directory queries, which run under a time limit. The
 * framework-update check queries every server with an IP address in parallel, with a separate time
 * limit for each server and each version source, and then sorts the servers into outdated,
 * unreadable or good.
 */
using Microsoft.Win32;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
	[DiagnosticSuite(typeof(Resources), "LocalSystemSuiteName")]
	public class LocalSystemDiagnosticSuite : DiagnosticSuite
	{
		/// <summary>
		/// Limit on how long ActiveDirectoryInstalled waits for the WMI-based check before giving
		/// up and reporting success.
		/// </summary>
		private static readonly int ActiveDirectoryInnerTimeoutSeconds = 45;

		/// <summary>
		/// IsSupportedVersion compares the machine's WMI version against this floor, so a 5.1
		/// machine skips the domain controller test and counts as not a controller.
		/// </summary>
		internal static readonly Version MinSupportedVersion = new Version(5, 2);

		/// <summary>
		/// IsWindowsServer2003 compares only Major and Minor against this, so any 5.2 build
		/// matches.
		/// </summary>
		internal static readonly Version WindowsServer2003Version = new Version(5, 2);

		internal static readonly Version WindowsServer2008Version = new Version(6, 0);

		internal static readonly Version WindowsServer2008R2Version = new Version(6, 1);

		internal static readonly Version Windows7Version = new Version(6, 1);

		internal static readonly Version Windows8Version = new Version(6, 2);

		internal static readonly Version Windows81Version = new Version(6, 3);

		internal static readonly Version Windows10Version = new Version(10, 0);

		/// <summary>
		/// Keys are process names without the .exe extension, which is the form
		/// Process.GetProcessesByName matches. Values are the display names shown in the warning.
		/// </summary>
		internal static readonly Dictionary<string, string> ProcessesToCheck = new Dictionary<string, string>
		{
			{ "mmc", "Microsoft Management Console (mmc.exe)" },
			{
				"ValtemexDiagnostics",
				"ValteMex Diagnostics (ValtemexDiagnostics.exe)"
			},
			{ "ConfigurationWizard", "ValteMex Configuration Wizard (ConfigurationWizard.exe)" },
			{ "DatabaseManager", "ValteMex Database Manager (DatabaseManager.exe)" },
			{ "NetworkAtlas", "ValteMex Network Atlas (NetworkAtlas.exe)" },
			{
				"AccountLimitationBuilder",
				"ValteMex Account Limitation Builder (AccountLimitationBuilder.exe)"
			},
			{ "Database-Maint", "ValteMex Database Maintenance (Database-Maint.exe)" },
			{ "LogAdjuster", "ValteMex Log Adjuster (LogAdjuster.exe)" },
			{ "StopNetPerfMon", "ValteMex Orion Service Manager (StopNetPerfMon.exe)" },
			{
				"ValteMex.Orion.ActiveDiagnostics",
				"ValteMex Active Diagnostics (ValteMex.Orion.ActiveDiagnostics.exe)"
			},
			{
				"LegacyReportMigration",
				"ValteMex Report Migration (LegacyReportMigration.exe)"
			},
			{ "SyslogViewer", "ValteMex Syslog Viewer (SyslogViewer.exe)" },
			{ "TrapViewer", "ValteMex Trap Viewer (TrapViewer.exe)" },
			{
				"UniversalDevicePoller",
				"ValteMex Universal Device Poller (UniversalDevicePoller.exe)"
			},
			{ "UnmanageEditor", "ValteMex Unmanage Task Editor (UnmanageEditor.exe)" }
		};

		private const string NeverFailFoERegistryKey = "SOFTWARE\\Neverfail";

		private const string FSMRegistryKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ValteMex FSM Server";

		private const string ProductOptionsRegistryKey = "SYSTEM\\CurrentControlSet\\Control\\ProductOptions";

		/// <summary>
		/// Win32_ServerFeature ID used by IsDomainControllerRoleVerification, which passes the same
		/// value as a literal.
		/// </summary>
		internal const int Win32_ServerFeature_ActiveDirectoryDomainServices = 10;

		private static readonly Log Log = new Log();

		[Diagnostic(typeof(Resources), "CheckMaxPorts", KnowledgeBaseId = "MT7521", ExecutionOptions = (SuiteExecutionScenarioOptions.Preflight | SuiteExecutionScenarioOptions.Postflight), Priority = 2)]
		public IDiagnosticResult CheckMaxPorts()
		{
			try
			{
				// If the key is missing, num keeps 5000 and the check passes. A registry value
				// that is not a 32-bit integer makes the cast throw, and that lands in the catch
				// and returns Failure.
				using (RegistryKey registryKey = OrionHelper.GetHklmRegistryKey(RegistryView.Default, "SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters"))
				{
					int num = 5000;
					if (registryKey != null)
					{
						object value = registryKey.GetValue("MaxUserPort");
						if (value != null)
						{
							num = (int)value;
						}
					}
					// Thresholds as traced: 6000 passes; 3000 is at least 2500 and gives Error;
					// 1000 falls below 2500 and gives Warning. Values under 5000 return a result
					// that carries the resolution text and knowledge base id.
					if (num >= 5000)
					{
						return Success(string.Format(Resources.CheckMaxPortsValue, num));
					}
					DiagnosticResult diagnosticResult = new DiagnosticResult
					{
						Resolution = Resources.CheckMaxPortsResolution,
						KnowledgeBaseId = "MT7521",
						Explanation = string.Format(Resources.CheckMaxPortsValue, num)
					};
					if (num >= 2500)
					{
						diagnosticResult.CurrentStatus = DiagnosticStatus.Error;
						return diagnosticResult;
					}
					diagnosticResult.CurrentStatus = DiagnosticStatus.Warning;
					return diagnosticResult;
				}
			}
			catch (Exception x)
			{
				Log.Error("An error occured while checking registry.", x);
			}
			return Failure(Resources.CheckMaxPortsError);
		}

		[Diagnostic(typeof(Resources), "MsUpdatesCheck", KnowledgeBaseId = "MT112012", ExecutionOptions = SuiteExecutionScenarioOptions.Preflight, PreflightRole = PreflightSuiteRole.AgentManagement, EngineOptions = SuiteExecutionEngineOptions.NetFrameworkRequired, Timeout = 1000000, Priority = 1, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck;WMIDiagnosticSuite.CheckWMIRunning")]
		public IDiagnosticResult MicrosoftDotNetUpdatesCheck()
		{
			// A standby main poller skips the whole check and reports success at once.
			if (HighAvailabilityHelper.IsMainPollerStandby())
			{
				return Success(Resources.MsUpdatesCheck_Skip);
			}
			List<OrionServerInfo> servers = OrionServerHelper.GetOrionServers().ToList();
			// With exactly one server there is nothing to compare, so the check succeeds. With
			// zero servers it carries on, and the outdated count of 0 equals the IP-server count
			// of 0, so the check returns Error.
			if (servers.Count == 1)
			{
				return Success(Resources.LIBCODE_MY0_42);
			}
			// Servers without an IP address are left out of every remote query and are only listed
			// in the final error message.
			ILookup<bool, OrionServerInfo> lookup = servers.ToLookup((OrionServerInfo s) => string.IsNullOrEmpty(s.IpAddress));
			List<OrionServerInfo> serversWithoutIp = lookup[true].ToList();
			List<OrionServerInfo> serversWithIp = lookup[false].ToList();
			// Each of these four calls queries all IP servers in parallel. A server whose value
			// cannot be read within the time limit maps to Version 0.0, so every IP server has an
			// entry in each dictionary and the indexers below never miss.
			Dictionary<OrionServerInfo, Version> osVersions = GetVersion(serversWithIp, OrionServerHelper.GetOsBuildVersion);
			Dictionary<OrionServerInfo, Version> dotNetVersions = GetVersion(serversWithIp, DotNetHelper.GetVersionFromRegistry);
			Dictionary<OrionServerInfo, Version> srsVersions = GetVersion(serversWithIp, DotNetHelper.GetSrsDllVersion);
			Dictionary<OrionServerInfo, Version> mscVersions = GetVersion(serversWithIp, DotNetHelper.GetMscDllVersion);
			List<OrionServerInfo> outdatedServers = (from s in serversWithIp
				where !DotNetHelper.AreDotNetKbsOk(osVersions[s], dotNetVersions[s], srsVersions[s], mscVersions[s])
				select s).ToList();
			// If every reachable server is outdated, the result is Error. For example, 2 of 2
			// outdated gives Error, while 1 of 3 outdated falls through to the Warning branch
			// below.
			if (outdatedServers.Count == serversWithIp.Count)
			{
				return new DiagnosticResult
				{
					CurrentStatus = DiagnosticStatus.Error,
					Explanation = Resources.LIBCODE_MY0_35,
					KnowledgeBaseId = "MT112012"
				};
			}
			if (outdatedServers.Any())
			{
				StringBuilder stringBuilder = new StringBuilder(Resources.LIBCODE_MY0_36);
				stringBuilder.AppendLine(GetServersListForMessage(outdatedServers));
				return new DiagnosticResult
				{
					CurrentStatus = DiagnosticStatus.Warning,
					Explanation = stringBuilder.ToString(),
					KnowledgeBaseId = "MT112012"
				};
			}
			// Unreadable versions are checked only after the outdated tests, so a server appears
			// here only if AreDotNetKbsOk accepted its versions.
			List<OrionServerInfo> noOsVersionServers = GetNoVersionServers(osVersions);
			List<OrionServerInfo> noDotNetVersionServers = GetNoVersionServers(dotNetVersions);
			List<OrionServerInfo> noSrsVersionServers = GetNoVersionServers(srsVersions);
			List<OrionServerInfo> noMscVersionServers = GetNoVersionServers(mscVersions);
			if (serversWithoutIp.Any() || noOsVersionServers.Any() || noDotNetVersionServers.Any() || noSrsVersionServers.Any() || noMscVersionServers.Any())
			{
				StringBuilder explanation = new StringBuilder();
				if (serversWithoutIp.Count > 0)
				{
					explanation.AppendLine(Resources.LIBCODE_MY0_37);
					explanation.AppendLine(GetServersListForMessage(serversWithoutIp));
				}
				if (noDotNetVersionServers.Count > 0)
				{
					explanation.AppendLine(Resources.LIBCODE_MY0_38);
					explanation.AppendLine(GetServersListForMessage(noDotNetVersionServers));
				}
				if (noOsVersionServers.Count > 0)
				{
					explanation.AppendLine(Resources.LIBCODE_MY0_39);
					explanation.AppendLine(GetServersListForMessage(noOsVersionServers));
				}
				// The two DLL version sources share one heading, and each list is appended even
				// when it is empty.
				if (noSrsVersionServers.Count > 0 || noMscVersionServers.Count > 0)
				{
					explanation.AppendLine(Resources.LIBCODE_MY0_40);
					explanation.AppendLine(GetServersListForMessage(noSrsVersionServers));
					explanation.AppendLine(GetServersListForMessage(noMscVersionServers));
				}
				return new DiagnosticResult
				{
					CurrentStatus = DiagnosticStatus.Error,
					Explanation = explanation.ToString(),
					KnowledgeBaseId = "MT112012"
				};
			}
			return Success(Resources.LIBCODE_MY0_41);
		}

		/// <summary>
		/// Joins server names with one per line for the result explanations.
		/// </summary>
		private string GetServersListForMessage(List<OrionServerInfo> servers)
		{
			return string.Join(Environment.NewLine, servers.Select((OrionServerInfo s) => s.ServerName));
		}

		/// <summary>
		/// The dictionary is keyed by the server object, so the same server appearing twice in the
		/// input makes ToDictionary throw.
		/// </summary>
		private Dictionary<OrionServerInfo, Version> GetVersion(List<OrionServerInfo> servers, Func<OrionServerInfo, Version> getter)
		{
			return (from s in servers.AsParallel()
				select new
				{
					server = s,
					version = GetVersion(s, getter)
				}).ToDictionary(o => o.server, o => o.version);
		}

		/// <summary>
		/// Runs the getter on a background thread and waits up to 10 seconds. On timeout the thread
		/// is aborted and result stays null, so the method returns Version 0.0 instead of null. The
		/// catch here covers starting, joining and aborting the thread on this side; it reports the
		/// getter's method name and the server.
		/// </summary>
		private Version GetVersion(OrionServerInfo server, Func<OrionServerInfo, Version> getter)
		{
			Version result = null;
			try
			{
				Thread thread = new Thread(delegate()
				{
					result = getter(server);
				});
				thread.IsBackground = true;
				thread.Start();
				if (!thread.Join(10000))
				{
					thread.Abort();
				}
			}
			catch (Exception)
			{
				Log.ErrorFormat("Error running {0} for {1}", getter.GetMethodInfo().Name, server.ServerName);
			}
			return result ?? new Version();
		}

		/// <summary>
		/// GetVersion never returns null, so in practice it is the value-equality test against 0.0
		/// that selects the servers here.
		/// </summary>
		private List<OrionServerInfo> GetNoVersionServers(Dictionary<OrionServerInfo, Version> verions)
		{
			Version zeroVersion = new Version();
			return (from kvp in verions
				where kvp.Value == null || kvp.Value == zeroVersion
				select kvp.Key).ToList();
		}

		[Diagnostic(typeof(Resources), "LocalSystemActiveDirectory", PreflightRole = PreflightSuiteRole.WMI, ExecutionOptions = (SuiteExecutionScenarioOptions.Preflight | SuiteExecutionScenarioOptions.Polling | SuiteExecutionScenarioOptions.ToolsExecution | SuiteExecutionScenarioOptions.Postflight), KnowledgeBaseId = "MT16299", Timeout = 50000, Priority = 1, DependsOn = "WMIDiagnosticSuite.CheckWMIResponding")]
		public IDiagnosticResult ActiveDirectoryInstalled()
		{
			// A null result means the registry gave no usable answer, and only then is the slower
			// WMI path tried.
			IDiagnosticResult diagnosticResult = CheckMachineIsDomainController();
			if (diagnosticResult != null)
			{
				return diagnosticResult;
			}
			// The WMI path runs as a long-running task so that a hung WMI or directory call cannot
			// block past the wait. On timeout the task is left running, and the check reports
			// success with only a log entry.
			Task<IDiagnosticResult> task = Task.Factory.StartNew(() => CheckMachineIsDomainControllerLegacy(), TaskCreationOptions.LongRunning);
			if (task.Wait(TimeSpan.FromSeconds(ActiveDirectoryInnerTimeoutSeconds)))
			{
				return task.Result;
			}
			Log.Error("The ActiveDirectoryInstalled check has reached a time out. Result of this check is inconclusive. Please verify that this machine is not a domain controller");
			return BuildActiveDirectorySuccessMessage();
		}

		private IDiagnosticResult CheckMachineIsDomainController()
		{
			try
			{
				// A missing key makes GetValue throw on null. The catch turns that into null, the
				// same outcome as an unknown value.
				using (RegistryKey registryKey = OrionHelper.GetHklmRegistryKey(RegistryView.Default, "SYSTEM\\CurrentControlSet\\Control\\ProductOptions"))
				{
					string productTypeValue = (string)registryKey.GetValue("ProductType");
					// The name test ignores case, but Enum.Parse below is case-sensitive. A value
					// that differs only in case therefore throws, is caught, and yields null.
					if (!Enum.GetNames(typeof(WindowsProductTypes)).Any((string n) => n.Equals(productTypeValue, StringComparison.OrdinalIgnoreCase)))
					{
						Log.DebugFormat("{0} registry key not found, empty or contains unknown value {1}", "SYSTEM\\CurrentControlSet\\Control\\ProductOptions\\ProductType", productTypeValue);
						return null;
					}
					// Only LanmanNT counts as a domain controller. WinNT and ServerNT give a
					// success result.
					return ((WindowsProductTypes)Enum.Parse(typeof(WindowsProductTypes), productTypeValue)) == WindowsProductTypes.LanmanNT ? BuildActiveDirectoryFaliureMessage() : BuildActiveDirectorySuccessMessage();
				}
			}
			catch (Exception x)
			{
				Log.Error("An error occured while detecting if machine is doman controller using registry information.", x);
			}
			return null;
		}

		private IDiagnosticResult CheckMachineIsDomainControllerLegacy()
		{
			string hostName = Dns.GetHostName();
			// Short-circuit order matters: the version and server tests run before the costlier
			// controller test, and a workstation is never queried for roles.
			if (IsSupportedVersion(hostName) && IsServerVersion(hostName) && IsDomainController(hostName))
			{
				Log.Info("Detected domain controller using WMI.");
				return BuildActiveDirectoryFaliureMessage();
			}
			return BuildActiveDirectorySuccessMessage();
		}

		/// <summary>
		/// The success text is the check description followed by the success message.
		/// </summary>
		private IDiagnosticResult BuildActiveDirectorySuccessMessage()
		{
			return Success(Resources.LocalSystemActiveDirectoryDescription + Environment.NewLine + Resources.LocalSystemActiveDirectorySuccessMessage);
		}

		/// <summary>
		/// The failure carries the description and resolution together as its resolution, plus the
		/// knowledge base id of the check.
		/// </summary>
		private IDiagnosticResult BuildActiveDirectoryFaliureMessage()
		{
			DiagnosticResult diagnosticResult = Failure(Resources.LocalSystemActiveDirectoryErrorMessage);
			diagnosticResult.Resolution = Resources.LocalSystemActiveDirectoryDescription + Environment.NewLine + Resources.LocalSystemActiveDirectoryResolution;
			diagnosticResult.KnowledgeBaseId = "MT16299";
			return diagnosticResult;
		}

		[Diagnostic(typeof(Resources), "RunningProcessesCheck", ExecutionOptions = (SuiteExecutionScenarioOptions.Polling | SuiteExecutionScenarioOptions.ToolsExecution), PreflightRole = PreflightSuiteRole.WMI, Priority = 1)]
		public IDiagnosticResult RunningProcessesCheck()
		{
			// Any running listed process produces one Warning that names all of them, joined by
			// commas, in both the explanation and the resolution.
			string[] array = ProcessesToCheck.Where((KeyValuePair<string, string> kvp) => IsProcessRunning(kvp.Key)).Select((KeyValuePair<string, string> kvp) => kvp.Value).ToArray();
			if (array.Length != 0)
			{
				string text = string.Join(", ", array);
				DiagnosticResult diagnosticResult = Warning(string.Format(Resources.RunningProcessesCheckErrorMessage, text));
				diagnosticResult.Resolution = string.Format(Resources.RunningProcessesCheckErrorResolution, text);
				return diagnosticResult;
			}
			return Success(Resources.RunningProcessesCheckSuccessMessage);
		}

		[Diagnostic(typeof(Resources), "LocalSystemSuite_IsFoEInstalled", ExecutionOptions = (SuiteExecutionScenarioOptions.Polling | SuiteExecutionScenarioOptions.ToolsExecution), PreflightRole = PreflightSuiteRole.WMI, MinVersionString = "2018.2", KnowledgeBaseId = "MT95925")]
		public IDiagnosticResult IsFoEInstalled_V2()
		{
			return CheckFoE(isShowstopper: true);
		}

		/// <summary>
		/// The 64-bit registry view is tried first and the 32-bit view only when that yields null.
		/// A present key always gives Error status. A base path that does not exist changes only
		/// the wording, showing "None" for an empty path. A missing NFBasePath value makes ToString
		/// throw, and the catch logs it and falls through to success.
		/// </summary>
		private IDiagnosticResult CheckFoE(bool isShowstopper)
		{
			try
			{
				using (RegistryKey registryKey = OrionHelper.GetHklmRegistryKey(RegistryView.Registry64, "SOFTWARE\\Neverfail") ?? OrionHelper.GetHklmRegistryKey(RegistryView.Registry32, "SOFTWARE\\Neverfail"))
				{
					if (registryKey != null)
					{
						string text = registryKey.GetValue("NFBasePath").ToString();
						DiagnosticResult diagnosticResult = new DiagnosticResult
						{
							CurrentStatus = DiagnosticStatus.Error,
							KnowledgeBaseId = "MT95925"
						};
						if (!Directory.Exists(text))
						{
							diagnosticResult.Explanation = (isShowstopper ? Resources.LocalSystemSuite_FoEInstalled_Warning_Showstopper : Resources.LocalSystemSuite_FoEInstalled_Warning);
							diagnosticResult.Resolution = string.Format(Resources.LocalSystemSuite_FoEInstalled_Warning_Resolution, string.IsNullOrEmpty(text) ? "None" : text, "SOFTWARE\\Neverfail");
						}
						else
						{
							diagnosticResult.Explanation = (isShowstopper ? Resources.LocalSystemSuite_FoEInstalled_Failure_Showstopper : Resources.LocalSystemSuite_FoEInstalled_Failure);
							diagnosticResult.Resolution = Resources.LocalSystemSuite_FoEInstalled_Resolution;
						}
						return diagnosticResult;
					}
				}
			}
			catch (Exception x)
			{
				Log.Error(string.Format("Exception occurred during getting registry value for {0}", "SOFTWARE\\Neverfail"), x);
			}
			return Success(Resources.LocalSystemSuite_FoEInstalled_Success);
		}

		[Diagnostic(typeof(Resources), "LocalSystemSuite_IsFSMInstalled", ExecutionOptions = (SuiteExecutionScenarioOptions.Polling | SuiteExecutionScenarioOptions.ToolsExecution), PreflightRole = PreflightSuiteRole.WMI, MinVersionString = "2018.2")]
		public IDiagnosticResult IsFSMInstalled()
		{
			try
			{
				// Same pattern as CheckFoE: present key means Error, and a missing install
				// directory changes only the explanation and resolution text. A missing
				// InstallPath value throws inside the try and ends in success.
				using (RegistryKey registryKey = OrionHelper.GetHklmRegistryKey(RegistryView.Registry64, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ValteMex FSM Server") ?? OrionHelper.GetHklmRegistryKey(RegistryView.Registry32, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ValteMex FSM Server"))
				{
					if (registryKey != null)
					{
						string text = registryKey.GetValue("InstallPath").ToString();
						DiagnosticResult diagnosticResult = new DiagnosticResult
						{
							CurrentStatus = DiagnosticStatus.Error
						};
						if (!Directory.Exists(text))
						{
							diagnosticResult.Explanation = Resources.LocalSystemSuite_FSMInstalled_Warning;
							diagnosticResult.Resolution = string.Format(Resources.LocalSystemSuite_FSMInstalledWarning_Resolution, string.IsNullOrEmpty(text) ? "None" : text, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ValteMex FSM Server");
						}
						else
						{
							diagnosticResult.Explanation = Resources.LocalSystemSuite_FSMInstalled_Failure;
							diagnosticResult.Resolution = Resources.LocalSystemSuite_FSMInstalled_Resolution;
						}
						return diagnosticResult;
					}
				}
			}
			catch (Exception x)
			{
				Log.Error(string.Format("Exception occurred during getting registry value for {0}", "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ValteMex FSM Server"), x);
			}
			return Success(Resources.LocalSystemSuite_FSMInstalled_Success);
		}

		/// <summary>
		/// The comparison with the host name is exact and case-sensitive. Any other spelling of the
		/// local name gets a UNC-style remote namespace path.
		/// </summary>
		internal static string GetQueryScope(string serverName)
		{
			if (serverName.Equals(Dns.GetHostName()))
			{
				return "root\\CIMV2";
			}
			return "\\\\" + serverName + "\\root\\CIMV2";
		}

		/// <summary>
		/// Only the first returned object is examined. No rows means the feature is absent and the
		/// result is false.
		/// </summary>
		internal static bool GetWin32_ServerFeatureInstalled(string serverName, int key)
		{
			foreach (ManagementBaseObject item in new ManagementObjectSearcher(GetQueryScope(serverName), $"SELECT * FROM Win32_ServerFeature WHERE ID = {key}").Get())
			{
				object propertyValue = ((ManagementObject)item).GetPropertyValue("ID");
				return propertyValue != null;
			}
			return false;
		}

		/// <summary>
		/// Matches version 5.2 and also requires a non-workstation product type, which costs a
		/// second WMI query.
		/// </summary>
		internal static bool IsWindowsServer2003(string machineName)
		{
			ManagementObject win32OperatingSystemManagementObject = GetWin32OperatingSystemManagementObject(machineName);
			Version version = new Version((string)win32OperatingSystemManagementObject["Version"]);
			return version.Major == WindowsServer2003Version.Major && version.Minor == WindowsServer2003Version.Minor && IsServerVersion(machineName);
		}

		internal static ManagementObject GetWin32OperatingSystemManagementObject(string machineName)
		{
			// First throws if WMI returns no operating system object.
			return new ManagementObjectSearcher(GetQueryScope(machineName), "SELECT * FROM Win32_OperatingSystem").Get().OfType<ManagementObject>().First();
		}

		internal static bool IsServerVersion(string machineName)
		{
			Log.Debug("Checking operating system");
			ManagementObject win32OperatingSystemManagementObject = GetWin32OperatingSystemManagementObject(machineName);
			// In Win32_OperatingSystem, ProductType 1 is a workstation, so domain controllers (2)
			// and servers (3) both count as server versions.
			return (uint)win32OperatingSystemManagementObject["ProductType"] != 1;
		}

		internal static Version GetMachineVersion(string machineName)
		{
			ManagementObject win32OperatingSystemManagementObject = GetWin32OperatingSystemManagementObject(machineName);
			return new Version((string)win32OperatingSystemManagementObject["Version"]);
		}

		internal static bool IsSupportedVersion(string serverName)
		{
			Log.Debug("Getting machine version");
			return GetMachineVersion(serverName) >= MinSupportedVersion;
		}

		internal static bool IsProcessRunning(string processName)
		{
			return Process.GetProcessesByName(processName).Length != 0;
		}

		internal static bool IsDomainControllerRoleVerification(string serverName)
		{
			Log.Debug("Checking domain controller role");
			return GetWin32_ServerFeatureInstalled(serverName, 10);
		}

		internal static bool IsDomainControllerHostNameVerification(string serverName)
		{
			Log.Debug("Checking domain controller host name");
			Domain currentDomain = Domain.GetCurrentDomain();
			return CheckIfDomainContainsServerName(serverName, currentDomain);
		}

		/// <summary>
		/// Each controller name is cut at its first dot and compared exactly with serverName. A
		/// controller name without a dot makes Substring throw.
		/// </summary>
		private static bool CheckIfDomainContainsServerName(string serverName, Domain domain)
		{
			return (from dc in domain.DomainControllers.Cast<DomainController>()
				select dc.Name.Substring(0, dc.Name.IndexOf('.'))).Contains(serverName);
		}

		internal static bool IsDomainController(string serverName)
		{
			// Windows Server 2003 goes straight to the domain controller list. Other versions try
			// the server feature query, and any exception from it falls back on the same list
			// check.
			if (IsWindowsServer2003(serverName))
			{
				Log.Debug("Windows Server 2003 detected");
				return IsDomainControllerHostNameVerification(serverName);
			}
			try
			{
				return IsDomainControllerRoleVerification(serverName);
			}
			catch
			{
				return IsDomainControllerHostNameVerification(serverName);
			}
		}

		[Diagnostic(typeof(Resources), "APMAgentInstalled", PreflightRole = PreflightSuiteRole.AgentManagement, ExecutionOptions = (SuiteExecutionScenarioOptions.Preflight | SuiteExecutionScenarioOptions.Polling | SuiteExecutionScenarioOptions.ToolsExecution | SuiteExecutionScenarioOptions.Postflight), KnowledgeBaseId = "MT109684", Priority = 2)]
		public IDiagnosticResult CheckAPMInstallation()
		{
			// The result is Error whenever the helper reports an application with this display
			// name as installed.
			if (OrionHelper.IsApplicationInstalled("APM Insight .NET Agent"))
			{
				return new DiagnosticResult
				{
					CurrentStatus = DiagnosticStatus.Error,
					Explanation = Resources.APMAgentInstalled_Failure,
					Resolution = Resources.APMAgentInstalled_Resolution,
					KnowledgeBaseId = "MT109684"
				};
			}
			return Success(Resources.APMAgentInstalled_Success);
		}

		[Diagnostic(typeof(Resources), "MicrosoftAccessDriverCheck", KnowledgeBaseId = "MT111226", ExecutionOptions = (SuiteExecutionScenarioOptions.Polling | SuiteExecutionScenarioOptions.ToolsExecution), PreflightRole = PreflightSuiteRole.WMI)]
		public IDiagnosticResult CheckOfficeBitness(ISuiteExecutionContext context)
		{
			// Runs only when the target modules include OrionLogManager, compared without regard
			// to case. Otherwise it returns a plain success.
			if (context.TargetModuleInfo.Any((ModuleInfo x) => x.ModuleName.Equals("OrionLogManager", StringComparison.OrdinalIgnoreCase)))
			{
				if (Environment.Is64BitOperatingSystem)
				{
					// Opens the 32-bit registry path directly. Each subkey, one per installed
					// version, is probed for an Access Connectivity Engine InstallRoot, and the
					// first hit returns a Warning.
					RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Office");
					if (registryKey != null)
					{
						string[] subKeyNames = registryKey.GetSubKeyNames();
						foreach (string name in subKeyNames)
						{
							if (registryKey.OpenSubKey(string.Format("{0}\\Access Connectivity Engine\\InstallRoot", name)) != null)
							{
								return new DiagnosticResult
								{
									CurrentStatus = DiagnosticStatus.Warning,
									Explanation = Resources.MicrosoftAccessDriverCheck_Warning,
									Resolution = Resources.MicrosoftAccessDriverCheck_Resolution,
									KnowledgeBaseId = "MT111226"
								};
							}
						}
					}
					return Success(Resources.MicrosoftAccessDriverCheck_NotInstalled);
				}
				return Success(Resources.MicrosoftAccessDriverCheck_OS32);
			}
			return Success();
		}

		[Diagnostic(typeof(Resources), "DotNetFrameworkVersion", PreflightRole = PreflightSuiteRole.WMI, ExecutionOptions = (SuiteExecutionScenarioOptions.Preflight | SuiteExecutionScenarioOptions.Polling | SuiteExecutionScenarioOptions.ToolsExecution), KnowledgeBaseId = "R106")]
		public IDiagnosticResult DotNetFrameworkVersion(ISuiteExecutionContext context)
		{
			// Minimum accepted version. Version comparison treats an unset build as lower, so 4.7
			// compares below 4.7.2 and fails, while 4.8 passes.
			Version version = new Version(4, 7, 2);
			try
			{
				// When the helper says the framework upgrade should be skipped, the version is not
				// read at all.
				if (OrionHelper.ShouldSkipDotNetUpgrade())
				{
					return Success();
				}
				Version versionFromRegistry = DotNetHelper.GetVersionFromRegistry("");
				if (versionFromRegistry < version)
				{
					string hostName = Dns.GetHostName();
					DiagnosticResult obj = Failure(string.Format(Resources.DotNetVersionFailure, versionFromRegistry));
					obj.Resolution = string.Format(Resources.DotNetVersionResolution, hostName);
					obj.KnowledgeBaseId = "R106";
					return obj;
				}
			}
			catch (Exception ex)
			{
				// Any exception becomes a Failure built from the resolution format with the
				// exception message in place of the host name.
				return Failure(string.Format(Resources.DotNetVersionResolution, ex.Message));
			}
			return Success();
		}

		/// <summary>
		/// Names match the ProductType strings in the registry key, so they must stay spelled
		/// exactly as the registry values.
		/// </summary>
		private enum WindowsProductTypes
		{
			WinNT,
			LanmanNT,
			ServerNT
		}
	}
}
