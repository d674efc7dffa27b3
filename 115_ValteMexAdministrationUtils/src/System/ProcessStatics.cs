/*
 * Groups static process operations behind an instance interface: lookups, enumeration and kills go
 * through System.Diagnostics.Process with results wrapped in ProcessWrap, while parent/child and
 * liveness checks run WMI queries against Win32_Process. The two WMI queries swallow every
 * exception, so a failed query reads as no children or not running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Utils.System
{
	public class ProcessStatics : IProcessStatics
	{
		public IProcess GetProcessById(int processId)
		{
			return new ProcessWrap(Process.GetProcessById(processId));
		}

		public IEnumerable<int> GetChildrenProcessPid(int pid)
		{
			// The WMI query runs when this is called, since GetChildProcesses is evaluated as the
			// argument; only the projection to ids is deferred.
			return GetChildProcesses(pid).Select(x => x.ProcessId);
		}

		public IEnumerable<ProcessInfo> GetChildProcesses(int pid)
		{
			var processInfo = new List<ProcessInfo>();

			try
			{
				using (var searcher = new ManagementObjectSearcher(
					"Select * From Win32_Process Where ParentProcessID=" + pid))
				using (ManagementObjectCollection processes = searcher.Get())
				{
					foreach (ManagementBaseObject mo in processes)
					{
						processInfo.Add(new ProcessInfo
						{
							ProcessId = Convert.ToInt32(mo["ProcessID"]),
							Name = Convert.ToString(mo["Name"])
						});
					}
				}
			}
			catch (Exception)
			{
				// eat it
			}

			return processInfo;
		}

		public bool IsProcessRunning(int pid)
		{
			try
			{
				using (var searcher = new ManagementObjectSearcher(
					"Select * From Win32_Process Where ProcessId=" + pid))
				using (ManagementObjectCollection processes = searcher.Get())
				{
					// Any matching row means the pid exists at query time; the answer can be stale
					// by the time the caller acts on it.
					return (processes.Count > 0);
				}
			}
			catch (Exception)
			{
				// eat it
			}
			return false;
		}

		public void EnterDebugMode()
		{
			Process.EnterDebugMode();
		}

		public void LeaveDebugMode()
		{
			Process.LeaveDebugMode();
		}

		public IProcess[] GetProcesses()
		{
			return Process.GetProcesses().Select(p => new ProcessWrap(p)).Cast<IProcess>().ToArray();
		}

		public IEnumerable<IProcess> GetProcessesByName(string processName)
		{
			// The projection is lazy, so new wrappers are made each time the result is enumerated.
			return Process.GetProcessesByName(processName).Select(p => new ProcessWrap(p));
		}

		public DateTime GetCurrentProcessStartTimeUtc()
		{
			// StartTime is reported in local time and is converted to UTC here.
			return Process.GetCurrentProcess().StartTime.ToUniversalTime();
		}

        public void KillProcessByName(string processName)
		{
			GetProcessesByName(processName).ForEach(process => process.Kill());
        }
	}
}
