/*
 * Checks whether a local TCP or UDP port is in use by an expected process, and turns the outcome
 * into a diagnostic result through caller-supplied success and failure format delegates. Each
 * check runs in a fixed order: the firewall first, then the active listener table, then the names
 * of processes bound to the port, taken from PortProcessFinder. IsFirewallBlockedPort and GetPort
 * can also be called on their own; both swallow errors and fall back to a value that does not
 * fail.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.NetworkInformation;
using Interop.FirewallApi;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts
{
	public class NetworkPortInspector
	{
		private static readonly Log Log = new Log();

		public IDiagnosticResult CheckTcpPort(int port, string expectedProcessName, bool unusedPortIsError, DiagnosticSuite.SuccessFormatDelegate successDelegate, DiagnosticSuite.FailureFormatDelegate failureDelegate)
		{
			var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
			var activeTcpListeners = ipGlobalProperties.GetActiveTcpListeners();

			// A firewall block takes precedence, so a blocked port fails even when the expected
			// process is listening on it.
			if (IsFirewallBlockedPort(port, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP))
				return failureDelegate(Resources.WindowsFirewallPortCheckFailureMessage, Resources.PortTypeTcp, port);

			// When nothing listens on the port, unusedPortIsError decides whether a free port
			// counts as a failure or a success.
			if (!activeTcpListeners.Any(p => p.Port == port))
				return unusedPortIsError ? failureDelegate(Resources.NetworkPortActiveListenerFailureMessage, Resources.PortTypeTcp, port) : successDelegate(Resources.NetworkPortAvailableMessage, Resources.PortTypeTcp, port);

			// ToList runs the connection lookup once, so the match test and FirstOrDefault below
			// see the same names.
			var processNames = PortProcessFinder.GetTcpPortProcessNames(port).ToList();
			// Regular service process case.
			if (processNames.Any(p => string.Compare(p, expectedProcessName, StringComparison.InvariantCultureIgnoreCase) == 0))
				return successDelegate(Resources.NetworkPortActiveListenerSuccessMessage, expectedProcessName, Resources.PortTypeTcp, port);

			// Another process is using the port.
			var processName = processNames.FirstOrDefault();
			// The first process name found is reported, and it is null if no process could be tied
			// to the port. For example, expected "svc" with the names ["other"] reports "other".
			return failureDelegate(Resources.NetworkPortActiveListenerProcessNameFailureMessage, processName, Resources.PortTypeTcp, port, expectedProcessName);
		}

		public DiagnosticResult CheckUdpPort(int port, string expectedProcessName, bool unusedPortIsError, DiagnosticSuite.SuccessFormatDelegate successDelegate, DiagnosticSuite.FailureFormatDelegate failureDelegate)
		{
			// Follows the same order as the TCP check, using the UDP listener table and the UDP
			// firewall entries.
			var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
			var activeUdpListeners = ipGlobalProperties.GetActiveUdpListeners();

			if (IsFirewallBlockedPort(port, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP))
				return failureDelegate(Resources.WindowsFirewallPortCheckFailureMessage, Resources.PortTypeUdp, port);

			if (!activeUdpListeners.Any(p => p.Port == port))
				return unusedPortIsError ? failureDelegate(Resources.NetworkPortActiveListenerFailureMessage, Resources.PortTypeUdp, port) : successDelegate(Resources.NetworkPortAvailableMessage, Resources.PortTypeUdp, port);

			var processNames = PortProcessFinder.GetUdpPortProcessNames(port).ToList();
			// Regular service process case.
			if (processNames.Any(p => string.Compare(p, expectedProcessName, StringComparison.InvariantCultureIgnoreCase) == 0))
				return successDelegate(Resources.NetworkPortActiveListenerSuccessMessage, expectedProcessName, Resources.PortTypeUdp, port);

			// Another process is using the port.
			var processName = processNames.FirstOrDefault();
			return failureDelegate(Resources.NetworkPortActiveListenerProcessNameFailureMessage, processName, Resources.PortTypeUdp, port, expectedProcessName);
		}

		public bool IsFirewallBlockedPort(int port, NET_FW_IP_PROTOCOL_ protocol)
		{
			try
			{
				// With throwOnError false, an unregistered ProgID gives a null type, and the
				// exception that CreateInstance then throws is caught below.
				var fwMgr = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr", false));
				// A port counts as blocked only when the current profile lists it among the
				// globally opened ports for this protocol and that entry is disabled. A port
				// missing from the list is not blocked, and any COM failure also reports it as not
				// blocked.
				var result = fwMgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Cast<INetFwOpenPort>().Any(fwOpenPort => fwOpenPort.Port == port && fwOpenPort.Protocol == protocol && !fwOpenPort.Enabled);
				return result;
			}
			catch (Exception e)
			{
				Log.Error("Firewall check failed", e);
			}
			return false;
		}

        public int GetPort(string configFilePath, string portSettingName, int defaultPort)
        {
            var result = defaultPort;
            try
            {
                var exeConfiguration = ConfigurationManager.OpenExeConfiguration(configFilePath);
                // A missing setting gives a null entry, and reading its Value throws; a
                // non-numeric value makes int.Parse throw. Both cases leave defaultPort in place,
                // so "8080" gives 8080 while "abc" gives the default.
                var portNumber = exeConfiguration.AppSettings.Settings[portSettingName].Value;
                result = int.Parse(portNumber);
            }
            catch
            {
                // ignore exception ! Cannot find setting, return default port
            }
            return result;
        }
	}
}
