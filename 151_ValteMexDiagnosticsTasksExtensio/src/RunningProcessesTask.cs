/*
 * Collects details of running Windows processes through a WMI query of Win32_Process and stores
 * them in a zip archive in each requested output format. A case-insensitive regex on the process
 * caption can narrow which processes are kept. The constructor reads its settings from the task's
 * XML node. Run builds one string dictionary per process, then calls Save once per format. Save
 * writes a temporary file as XML or as an aligned text table, adds it to the archive and deletes
 * it. Each process also gets an owner from the WMI GetOwner method and a CPU figure sampled over
 * one second from a performance counter.
 */
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.IoC;
using ValteMex.Pluggability.Contract;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace ValteMex.Diagnostics.Tasks.Extension
{
	public class RunningProcessesTask : Task
	{
		private static readonly ILogger log = Installer.GetLogger<RunningProcessesTask>();
		private readonly string outputFile;
		private readonly string outputFormats;
		private readonly string processNameRegex;
		/// <summary>
		/// Not readonly because the first kept process replaces it with only the requested names
		/// that exist on the WMI object.
		/// </summary>
		private string[] properties;

		public RunningProcessesTask(XmlNode node)
			: base(node)
		{
			outputFile = GetAttribute(node, "OutputFile", false);
			outputFormats = GetAttribute(node, "OutputFormats", false);
			var props = GetAttribute(node, "Properties", true);
			if (string.IsNullOrEmpty(props))
			{
				props = "Caption,ProcessId,CommandLine,WorkingSetSize";//see WMI sample Win32_Process query for more info
			}
			properties = props.Replace(" ", "").Split(',');

			processNameRegex = GetAttribute(node, "ProcessNameRegex", true);
		}

		public override void Run(IZipArchive zipStream, IDictionary<String, String> dupWatcher, IDictionary<String, Object> runtimeParams)
		{
			log.LogDebug("Getting processes information");

			// Lowercasing makes "XML, Txt" become "xml" and "txt", the values that Save's switch
			// matches.
			var formats = outputFormats.Replace(" ", "").ToLower().Split(',');

			// A WMI query failure is logged and ends the task without throwing. Save catches its
			// own errors, so a failure in one format does not stop the other formats.
			try
			{
				var processesInfo = GetProcessesInformation();

				foreach (var format in formats)
				{
					Save(processesInfo, format, zipStream);
				}
			}
			catch (Exception e)
			{
				log.LogError($"Failed to get processes information. Error: {e}");
			}
		}

		private void Save(List<ProcessInfo> info, string format, IZipArchive zipStream)
		{
			string tempFileName = null;
			try
			{
				tempFileName = tempFileName = Path.GetTempFileName();
				using (var file = new StreamWriter(File.Open(tempFileName, FileMode.OpenOrCreate), Encoding.UTF8))
				{
					switch (format)
					{
						case "xml":
							WriteXml(info, file);
							break;
						case "txt":
							WriteTxt(info, file);
							break;
						default:
							log.LogWarning("Unknown storage format " + format + " in get processes information task");
							break;
					}
				}

				// The archive entry name is OutputFile plus the format, so "processes" and "txt"
				// become "processes.txt".
				zipStream.AddFile(tempFileName, outputFile + "." + format);
			}
			catch (Exception e)
			{
				log.LogError($"Failed to save processes information in {format} format. Error: {e}");
			}
			finally
			{
				// Runs whether the write or AddFile succeeded, so the temp file is removed in both
				// cases.
				TryDeleteTempFile(tempFileName);
			}
		}

		/// <summary>
		/// Deletion errors are only logged, so cleanup cannot replace the outcome of the save.
		/// </summary>
		private void TryDeleteTempFile(string tempFileName)
		{
			try
			{
				if (tempFileName != null)
				{
					File.Delete(tempFileName);
				}
			}
			catch
			{
				log.LogWarning("Can't delete temporary file in get processes information task");
			}
		}

		private void WriteTxt(List<ProcessInfo> info, StreamWriter file)
		{
			if (info.Count <= 0) 
				return;

			var first = info.First();
			// Each column starts at the width of its header.
			var vls = first.ToDictionary(o => o.Key, o => o.Key.Length);
			foreach (var item in info)
			{
				foreach (var key in item.Keys)
				{
					// Widens the column to its longest value: a "Caption" header (7 characters)
					// with a value "svchost.exe" (11 characters) gives a width of 11.
					vls[key] = Math.Max(vls[key], item[key].Length);
				}
			}

			// The doubled braces are literal braces, so column 0 with width 11 gives "{0,-11}  ",
			// left-aligned with two spaces of gap.
			var frm = "{{{0},-{1}}}  ";
			var sb = new StringBuilder();

			int i = 0;
			foreach (var columnWidth in vls)
			{
				sb.AppendFormat(frm, i++, columnWidth.Value);
			}

			var format = sb.ToString();

			// The header comes from the first item's keys. Every item adds its keys in the same
			// sequence, so headers and values line up by position.
			file.WriteLine(format, first.Keys.ToArray());
			file.WriteLine(format, vls.Select(c => new string('-', c.Value)).ToArray());

			foreach (var item in info)
			{
				file.WriteLine(format, item.Values.ToArray());
			}
		}

		private void WriteXml(List<ProcessInfo> info, StreamWriter file)
		{
			// Produces <Processes><Process><Caption>…</Caption>…</Process></Processes>, using each
			// property name as an element name.
			XElement xe = new XElement("Processes", info.Select(s => new XElement("Process", s.Select(x => new XElement(x.Key, x.Value)))));
			xe.Save(file);
		}

		private List<ProcessInfo> GetProcessesInformation()
		{
			var info = new List<ProcessInfo>();
			using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Process"))
			{
				var firstRun = true;
				var processes = searcher.Get();
				// With no regex this stays null and every process is kept.
				var regexFilter = !string.IsNullOrEmpty(processNameRegex) ? new Regex(processNameRegex, RegexOptions.IgnoreCase) : null;

				foreach (var child in processes)
				{
					if (regexFilter != null)
					{
						var processCaption = child["Caption"].ToString();
						if (!regexFilter.IsMatch(processCaption))
						{
							continue;
						}
					}
					//check props on first iteration
					if (firstRun)
					{
						// Runs on the first process that passes the filter. It narrows the
						// properties field for all later processes and for later runs of the task.
						properties = CheckProperties(child, properties, "Win32_Process");
					}

					var pinfo = new ProcessInfo();
					foreach (string prop in properties)
					{
						// Null WMI values become empty strings, so every column holds a string.
						var val = child[prop] == null ? "" : child[prop].ToString();
						pinfo.Add(prop, val);
					}
					//getting process owner
					pinfo.Add("ProcessOwner", GetProcessOwner(child));
					firstRun = false;

					// ProcessId is read from the WMI object itself, so it is available even when
					// that property is not in the requested list.
					pinfo.Add("CPUUsage", GetProcessesCPUUsage(Convert.ToInt32(child["ProcessId"])).ToString());
					info.Add(pinfo);
				}
			}

			return info;
		}

		/// <summary>
		/// Returns "Domain\User", or an empty string when either part is missing or the WMI call
		/// throws.
		/// </summary>
		public string GetProcessOwner(ManagementBaseObject process)
        {
            try
            {
                var ownerInfo3 = ((ManagementObject)process).InvokeMethod("GetOwner", null, null);
                if (ownerInfo3 != null && ownerInfo3["Domain"] != null && ownerInfo3["User"] != null)
                {
                    return $"{ownerInfo3["Domain"]}\\{ownerInfo3["User"]}";
                }
            }
            catch
            { }

            return string.Empty;
        }

		/// <summary>
		/// Logs each requested name the object lacks. It returns the requested names the object
		/// has, in requested order, with duplicates dropped by Intersect.
		/// </summary>
		private string[] CheckProperties(ManagementBaseObject mo, string[] props, string context)
		{
			var extProps = mo.Properties.OfType<PropertyData>().Select(o => o.Name).ToArray();
			foreach (string prop in props.Except(extProps))
			{
				log.LogWarning("Unknown " + context + " property " + prop + " in get services information task");
			}

			return props.Intersect(extProps).ToArray();
		}

		public float GetProcessesCPUUsage(int id)
		{
			try
			{
				// The first NextValue only primes the counter. The second, one second later, gives
				// usage over that interval. Dividing by the core count scales it to the whole
				// machine, so 200 on 4 cores gives 50. Any failure is logged and yields 0.
				var cpuProcess = new PerformanceCounter("Process", "% Processor Time", GetProcessInstanceName(id));
				cpuProcess.NextValue();
				Thread.Sleep(1000);
				return cpuProcess.NextValue() / Environment.ProcessorCount;
			}
			catch (Exception e)
			{
				log.LogError($"Failed to get CPU usage of {id}.  Error: {e}"); 
				return 0;
			}
					
		}

		/// <summary>
		/// Performance counter instances for processes that share a name are "name", "name#1" and
		/// so on. The ID Process counter of each candidate is compared with the id. If nothing
		/// matches, the plain name is used.
		/// </summary>
		private static string GetProcessInstanceName(int id)
		{
			var processName = Process.GetProcessById(id).ProcessName;
			var category = new PerformanceCounterCategory("Process");
			foreach (var instance in category.GetInstanceNames())
			{
				if (instance != processName && !instance.StartsWith(processName + "#"))
				{
					continue;
				}
				using (var idCounter = new PerformanceCounter("Process", "ID Process", instance, true))
				{
					if ((int)idCounter.RawValue == id)
					{
						return instance;
					}
				}
			}
			return processName;
		}

		public class TaskMetadata : TaskMetadata<RunningProcessesTask>
		{
			public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
			{
			}

			public override IEnumerable<TaskServiceKey> PluginKeys
			{
				get
				{
					// Registers this task under the "processes" key for machine definition files.
					return new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "processes") };
				}
			}
		}
	}

	/// <summary>
	/// Maps property name to its string value for one process.
	/// </summary>
	class ProcessInfo : Dictionary<string, string>
	{

	}
}
