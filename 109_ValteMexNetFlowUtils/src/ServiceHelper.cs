using System;
using System.Configuration;
using System.Diagnostics;
using System.Management;
using System.ServiceProcess;
using System.Text;

using Microsoft.Win32;

using ValteMex.Logging;

using Environment = System.Environment;

namespace ValteMex.Netflow.Utils
{
	/// <summary>
	/// Static helpers that drive Windows services through the service controller, the registry, WMI
	/// and the "sc" and installutil tools.
	/// </summary>
	public class ServiceHelper
	{
		private const string ServicePath = @"Software\ValteMex.Net\ConfigurationWizard\ServicesName";

		static private readonly Log log = new Log();

		public const string NetFlowServiceName = "NetFlowService";
		public const string NetFlowServiceExecutable = NetFlowServiceName + ".exe";

		/// <summary>
		/// Runs a local process and logs the process details.
		/// </summary>
		public static int RunProcessLog(string fileName, string arguments, bool logMode = true, int timeout = 60000)
		{
			string stdout, stderr;

			if (!logMode)
			{
				return RunProcess(fileName, arguments, out stdout, out stderr, timeout);
			}

			// The block scope wraps the run so the output and exit code below are logged inside
			// it.
			using(log.Block(string.Format("RunProcess(\"{0}\", \"{1}\")", fileName, arguments)))
			{
				int exit = RunProcess(fileName, arguments, out stdout, out stderr, timeout);
                log.InfoFormat("stdout: {0}", stdout);
                log.InfoFormat("stderr: {0}", stderr);
                log.InfoFormat("exit: {0}", exit);
				return exit;
			}
		}

		/// <summary>
		/// Runs a local process and returns the exit code.
		/// Timeout parameter semantic:
		/// time > 0  ... wait for process termination, but max. given time;
		/// time = 0  ... don't wait, return immediatelly;
		/// time < 0  ... wait for process termination and do not terminate until then.
		/// </summary>
		public static int RunProcess(string fileName, string arguments, out string stdout, out string stderr, int timeout=60000)
		{
			// Builders outlive the process so the finally block can hand back whatever was
			// captured, even when Start throws.
			StringBuilder outStream = new StringBuilder();
			StringBuilder errStream = new StringBuilder();

		    try
		    {
                Process process = new Process();
                process.StartInfo.FileName = fileName;
                process.StartInfo.Arguments = arguments;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.RedirectStandardOutput = true;
                // e.Data is null when a stream closes, which appends an empty line to the captured
                // text.
                process.OutputDataReceived += (sender, e) => outStream.AppendLine(e.Data);
                process.ErrorDataReceived += (sender, e) => errStream.AppendLine(e.Data);
                process.EnableRaisingEvents = false;
                // Both reads must begin after Start and before any wait, or a child that fills its
                // pipe buffer can block forever.
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // With a zero timeout the process keeps running and 0 is returned regardless of
                // its real exit code.
                if (timeout == 0)
                {
                    return 0;
                }

                if (timeout > 0)
                {
                    // If the wait times out the process is still running, so it is killed and
                    // waited on before ExitCode is read below.
                    if (!process.WaitForExit(timeout))
                    {
                        try
                        {
                            process.Kill();
                        }
                        catch (InvalidOperationException)
                        {
                            // The process exited between the wait and the kill.
                        }
                        process.WaitForExit();
                    }
                }
                else
                {
                    process.WaitForExit();
                }

                return process.ExitCode;
			}
            finally
            {
				// Output events can still arrive after this point, so the returned text may miss
				// the last lines.
				stdout = outStream.ToString();
				stderr = errStream.ToString();
			}
		}

		/// <summary>
		/// Sets the start mode of a service to "Manual".
		/// </summary>
		public static void EnableService(string serviceName)
		{
			// A null start mode (missing service or unreadable key) leaves the service untouched;
			// only Disabled is changed.
			ServiceStartMode? currentStartMode = GetServiceStartMode(serviceName);
			if((currentStartMode != null) && (currentStartMode.Value == ServiceStartMode.Disabled))
			{
				// Default for SW services is "Manual"
				SetServiceStartMode(serviceName, ServiceStartMode.Manual);
			}
		}

		/// <summary>
		/// Gets start mode of a service by interrogating the registry.
		/// Values decoded from http://support.microsoft.com/default.aspx?scid=kb%3Ben-us%3B103000
		/// </summary>
		public static ServiceStartMode? GetServiceStartMode(string serviceName)
		{
			try
			{
				string serviceKey = string.Format(@"SYSTEM\CurrentControlSet\Services\{0}", serviceName);
				using(RegistryKey key = Registry.LocalMachine.OpenSubKey(serviceKey, false))
				{
					if (key == null)
					{
						log.DebugFormat("Service \"{0}\" is not installed ", serviceName);
						return null;
					}

					// Throws if "Start" is missing or not a DWORD; the catch below turns that into
					// null.
					int startValue = (int)key.GetValue("Start");
					ServiceStartMode startMode;

					// Values 0 and 1 (boot and system drivers) fall to default and also yield null
					// via the catch.
					switch (startValue)
					{
						case 0x02:
							startMode = ServiceStartMode.Automatic;
							break;
						case 0x03:
							startMode = ServiceStartMode.Manual;
							break;
						case 0x04:
							startMode = ServiceStartMode.Disabled;
							break;
						default:
							throw new Exception(string.Format("Unexpected Start value {0} for service {1}", startValue, serviceName));
					}

					log.InfoFormat("Start mode for service {0} is {1}.", serviceName, startMode);
					return startMode;
				}
			}
			catch(Exception exception)
			{
				log.ErrorFormat("Failed to get start mode for service {0}. {1}", serviceName, exception);
				return null;
			}
		}

		/// <summary>
		/// Sets the service start mode to Automatic, Manual or Disabled.
		/// </summary>
		/// <param name="serviceName">The name of the service to set the start mode of.</param>
		/// <param name="startMode">One of System.ServiceProcess.ServiceStartMode.</param>
		public static void SetServiceStartMode(string serviceName, ServiceStartMode startMode, bool logMode = true)
		{
			try
			{
				string modeArg;

				// "sc" expects "demand" for Manual; any other mode throws, which the catch logs
				// instead of rethrowing.
				switch (startMode)
				{
					case ServiceStartMode.Automatic:
						modeArg = "auto";
						break;

					case ServiceStartMode.Disabled:
						modeArg = "disabled";
						break;

					case ServiceStartMode.Manual:
						modeArg = "demand";
						break;

					default:
						throw new ArgumentOutOfRangeException("startMode");
				}

				if (logMode)
				{
					log.InfoFormat("Setting start mode for service {0} to {1}.", serviceName, startMode);
				}

				// The space after "start=" is required by sc's argument syntax.
				string args = string.Format("config \"{0}\" start= {1}", serviceName, modeArg);
				RunProcessLog("sc", args, logMode);
			}
			catch(Exception exception)
			{
				log.ErrorFormat("Failed to set start mode for service {0} to {1}. {2}", serviceName, startMode, exception);
			}
		}

		/// <summary>
		/// Set Restart on failure
		/// </summary>
		/// <param name="serviceName">The name of the service to set the start mode of.</param>
		public static void SetRestartOnFailureV2(string serviceName, bool logMode = true)
		{
			try
			{
				if (logMode)
				{
					log.InfoFormat("Setting failture for service {0}.", serviceName);
				}

				// reset= is in seconds (86400 = one day); each action restarts after 60000 ms, for
				// the first three failures.
				string args = string.Format("failure \"{0}\" reset= {1} actions= {2}", serviceName, 86400, "restart/60000/restart/60000/restart/60000");
				RunProcessLog("sc", args, logMode);
			}
			catch (Exception exception)
			{
                log.ErrorFormat("Failed to set failture for service {0}. {1}", serviceName, exception);
			}
		}

		/// <summary>
		/// Start Service and wait until it is running.
		/// </summary>
		/// <param name="serviceName">Service name to start</param>
		/// <param name="timeout">Timeout in miliseconds, default 60s</param>
		/// <returns>Returns null if succeeded, otherwise error message.</returns>
		public static string StartService(string serviceName, double timeout = 60000)
		{
			try
			{
				using(ServiceController sc = new ServiceController(serviceName))
				{
					// Only a Stopped service is started; one already starting or paused is just
					// waited on.
					if((sc.Status == ServiceControllerStatus.Stopped))
					{
						sc.Start();
					}

					// Throws System.ServiceProcess.TimeoutException when Running is not reached in
					// time, caught below.
					sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(timeout));
					return null;
				}
			}
			catch(System.ServiceProcess.TimeoutException)
			{
				return string.Format("Error starting service \"{0}\". Service did not start in a timely manner.", serviceName);
			}
			catch(Exception exception)
			{
				log.ErrorFormat("Exception starting service {0}. {1}", serviceName, exception);
			    log.Error(exception);
                log.Error("inner exception", exception.InnerException);
				return string.Format("Error starting Service {0}.", serviceName);
			}
		}

		/// <summary>
		/// Stop Service and wait until it's stopped
		/// </summary>
		/// <param name="serviceName">Service Name to stop</param>
		/// <param name="timeout">Timeout in miliseconds, default 60s</param>
		/// <returns>Returns null if succeeded, otherwise error message.</returns>
	    public static string StopService(string serviceName, double timeout = 60000)
		{
			try
			{
                // The process lookup is made before stopping; its failure is only logged and does
                // not block the stop.
                Process process = null;
                try
                {
                    process = Process.GetProcessById(GetServiceProcessID(serviceName));
                }
                catch (Exception e)
                {
                    log.Error("An error while getting PID for service " + serviceName, e);
                }

				using(ServiceController sc = new ServiceController(serviceName))
				{
				    ServiceControllerStatus status;
					try
					{
						// Reading Status is what throws InvalidOperationException for a service
						// that does not exist, which counts as success.
						status = sc.Status;
					}
					// In case service doesn't exist
					catch(InvalidOperationException exception)
					{
						log.InfoFormat("Service {0} probably doesn't exist on this machine: {1}", serviceName, exception.Message);
						return null;
					}

					if(status == ServiceControllerStatus.Running)
					{
						sc.Stop();
					}

					// Waiting also covers a service already in StopPending that was not stopped
					// here.
					sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(timeout));

					return null;
				}
			}
			//in case of timeout
			catch(System.ServiceProcess.TimeoutException)
			{
				return string.Format("Error stopping service {0}. Service did not stop in a timely manner.", serviceName);
			}
			catch(Exception exception)
			{
				log.ErrorFormat("Exception stopping service {0}. {1}", serviceName, exception);
			    log.Error(exception);
                log.Error("inner exception", exception.InnerException);

				return string.Format("Error stopping Service {0}.", serviceName);
			}
		}

		public static bool IsServiceInstalled(string serviceName, bool logMode = true)
		{
			var isInstalled = false;
			// Reading Status is the existence test; any exception counts as not installed.
			var serviceController = new ServiceController(serviceName); 
			try
			{
				var dummy = serviceController.Status;
				isInstalled = true;
			}
			catch (Exception ex)
			{
				if (logMode)
					log.InfoFormat("Service {0} not found! {1}", serviceName, ex.Message);
			}
			finally
			{
				serviceController.Close();
				serviceController.Dispose();
			}
			return isInstalled;
		}

		/// <summary>
		/// Sets service name to Orion Valtemex Manager service to servce the assembly pool.
		/// </summary>
		/// <param name="key">name of a service</param>
		/// <param name="def">module name</param>
		public static void SetServiceName(object key, object def)
		{
			// CreateSubKey writes under HKLM and needs administrative rights; an exception here is
			// not caught.
			using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(ServicePath))
			{
				if (regKey == null)
					return;

				regKey.SetValue(key.ToString(), def);
				regKey.Close();
			}
		}

        /// <summary>
        /// InstalL .NET service from specified path on x64 system to specified display name, service name and executable.
        /// </summary>
        /// <param name="path">working path</param>
        /// <param name="displayName">display name to show in services panel</param>
        /// <param name="serviceName">service name for all SW system</param>
        /// <param name="serviceExecutable">executable to run a service</param>
        /// <returns>true if done</returns>
        public static bool InstallDotNetService64(string path, string displayName, string serviceName, string serviceExecutable, bool disable = false, bool logMode = true)
        {
            if (logMode)
				log.InfoFormat("Installing x64 {0}. Executable: {1}", displayName, serviceExecutable);

            string installLogPath = System.IO.Path.Combine(path, string.Format("{0}.InstallLog", serviceName));

            // The installer only runs when the combined path has a directory part; otherwise false
            // is returned and nothing is done.
            var pathToAssembly = System.IO.Path.GetDirectoryName(path + serviceExecutable);

            if (pathToAssembly.Length > 0)
            {
                // The running framework directory is mapped to its Framework64 twin so installutil
                // registers the service as 64-bit.
                var frameworkpath64 = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory().Replace(@"\Framework\", @"\Framework64\") + "installutil.exe";
                if (logMode)
					log.Info("Running installutil from: " + frameworkpath64);
                
                // first of all uninstall
                if (logMode)
					log.InfoFormat("Uninstalling {0} ...", displayName);

                // Uninstall runs first so a reinstall over an existing registration works; its
                // exit code is ignored, as is the install's.
                string uninstallArgument = string.Format("/U /LogFile=\"{0}\" \"{1}\"", installLogPath, System.IO.Path.Combine(path, serviceExecutable));
                RunProcessLog(frameworkpath64, uninstallArgument, logMode);

                // than install
                if (logMode)
					log.InfoFormat("Installing {0} ...", displayName);

                string installArgument = string.Format("/LogFile=\"{0}\" \"{1}\"", installLogPath, System.IO.Path.Combine(path, serviceExecutable));
                RunProcessLog(frameworkpath64, installArgument, logMode);

                // set service Start type to disabled (currently not used - now all services are enabled by default)
                if (disable)
                {
					// Restart-on-failure actions are set only when the service is not disabled.
					SetServiceStartMode(serviceName, ServiceStartMode.Disabled, true);
                }
                else
                {
                    try
                    {
                        if (logMode)
							log.InfoFormat("Set restart on failure actions for {0} ...", displayName);
                        SetRestartOnFailureV2(serviceName, logMode);
                    }
                    catch (Exception ex)
                    {
						log.ErrorFormat("Error setting service restart on failure parameters on {0}: {1}", serviceName, ex);
                    }
                }

                // register to orion valtemex manager
                if (logMode)
					log.InfoFormat("Registering {0} for OrionValteMexManager({1}, {2}) ...", displayName, serviceName, serviceExecutable);

                SetServiceName(serviceName, serviceExecutable);

                if (logMode)
					log.InfoFormat("{0} Installed", displayName);

                return true;
            }
            return false;
        }

		/// <summary>
		/// Gets a managed Windows service process id
		/// </summary>
		/// <param name="serviceName">Service's name</param>
		/// <returns>Service's process ID</returns>
		private static int GetServiceProcessID(string serviceName)
		{
			// The name is placed inside quotes of a WMI path, so a name containing a quote breaks
			// the path.
			using (ManagementObject wmiObj = new ManagementObject(string.Format(@"Win32_Service.Name='{0}'", serviceName)))
			{
				wmiObj.Get();
				// ProcessId is 0 for a service that is not running.
				return Convert.ToInt32(wmiObj.Properties["ProcessId"].Value);
			}
		}

		public static bool IsServiceStopped(string serviceName)
		{
			using (ServiceController sc = new ServiceController(serviceName))
			{
				return sc.Status == ServiceControllerStatus.Stopped;
			}
		}
	}
}
