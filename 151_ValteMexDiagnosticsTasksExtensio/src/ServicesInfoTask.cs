/*
 * Collects Windows service details through WMI Win32_Service and adds, for each service, chosen
 * properties of its hosting process from Win32_Process plus that process's owner. The result is
 * written into the zip archive in each requested format. The constructor reads the service and
 * process property lists, falling back to defaults when they are empty. Run gathers the data,
 * rewrites VirtualSize from bytes to megabytes, then calls Save per format. Save writes a temp
 * file as XML or an aligned text table, adds it as OutputFile plus the format, and deletes it.
 * Both property lists are narrowed on the first service to names the WMI objects actually have.
 */
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.IoC;
using ValteMex.Pluggability.Contract;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace ValteMex.Diagnostics.Tasks.Extension
{
	public class ServicesInfoTask : Task
	{
		private static readonly ILogger log = Installer.GetLogger<ServicesInfoTask>();
		private readonly string outputFile;
		private readonly string outputFormats;
		/// <summary>
		/// Both lists are not readonly because CheckProperties narrows them on the first service.
		/// </summary>
		private string[] serviceProps;
		private string[] processProps;

		public ServicesInfoTask(XmlNode node)
			: base(node)
		{
			outputFile = GetAttribute(node, "OutputFile", false);
			outputFormats = GetAttribute(node, "OutputFormats", false);
			var props = GetAttribute(node, "ServiceProps", true);
			if (string.IsNullOrEmpty(props))
			{
				props = "Name,ProcessId,StartName,State,Status";
			}
			serviceProps = props.Replace(" ", "").Split(',');

			props = GetAttribute(node, "ProcessProps", true);
			if (string.IsNullOrEmpty(props))
			{
				props = "VirtualSize";
			}
			processProps = props.Replace(" ", "").Split(',');
		}
		public override void Run(IZipArchive zipStream, IDictionary<String, String> dupWatcher, IDictionary<String, Object> runtimeParams)
		{
			log.LogDebug("Getting services information");

			// Lowercasing matches the "xml" and "txt" cases in Save.
			var formats = outputFormats.Replace(" ", "").ToLower().Split(',');

			try
			{
				var servicesInfo = GetServicesInformation();
				//convert VirtualSize to MB
				foreach (var s in servicesInfo)
				{
					// A separate try per service means one bad value does not stop the conversion
					// of the rest.
					try
					{
						if (s.ContainsKey("VirtualSize") && !string.IsNullOrEmpty(s["VirtualSize"]))
						{
							// Integer division truncates: 104857600 bytes gives "100 MB". A
							// non-numeric value makes Parse throw, which is logged, and the
							// original text is kept.
							s["VirtualSize"] = string.Format("{0} MB", Int64.Parse(s["VirtualSize"]) / 1024 / 1024);
						}
					}
					catch(Exception e)
					{
						log.LogError($"Failed to convert virtual size to megabytes. Error: {e}");
					}
				}
				//saving to files
				foreach (var format in formats)
				{
					Save(servicesInfo, format, zipStream);
				}
			}
			catch (Exception e)
			{
				log.LogError($"Failed to get services information. Error: {e}");
			}
		}

		/// <summary>
		/// Any write or archive error is logged per format. The temp file is always deleted in
		/// finally.
		/// </summary>
		private void Save(List<ServiceInfo> info, string format, IZipArchive zipStream)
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
							log.LogWarning("Unknown storage format " + format + " in get services information task");
							break;
					}
				}
				//add temp file to the zip and delete it after that
				zipStream.AddFile(tempFileName, outputFile + "." + format);
			}
			catch (Exception e)
			{
				log.LogError($"Failed to save services information in {format} format. Error: {e}");
			}
			finally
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
					log.LogWarning("Can't delete temporary file in get services information task");
				}
			}
		}

		private void WriteTxt(List<ServiceInfo> info, StreamWriter file)
		{
			if (info.Count <= 0) return;
			//get longest strings for every value
			var first = info.First();
			// Each column width starts at the header length and grows to the longest value in that
			// column.
			var vls = first.ToDictionary(o => o.Key, o => o.Key.Length);
			foreach (var item in info)
			{
				foreach (var key in item.Keys)
				{
					vls[key] = Math.Max(vls[key], item[key].Length);
				}
			}
			//create format string
			var frm = "{{{0},-{1}}}  ";
			var sb = new StringBuilder();
			//formate template
			int i = 0;
			foreach (var columnWidth in vls)
			{
				sb.AppendFormat(frm, i++, columnWidth.Value);
			}
			//format to write arrey with args
			var format = sb.ToString();
			//write header
			file.WriteLine(format, first.Keys.ToArray());
			//write separator
			file.WriteLine(format, vls.Select(c => new string('-', c.Value)).ToArray());
			//writing data
			foreach (var item in info)
			{
				file.WriteLine(format, item.Values.ToArray());
			}
		}

		private void WriteXml(List<ServiceInfo> info, StreamWriter file)
		{
			// Produces <Services><Service>…</Service></Services>, one child element per property
			// name.
			XElement xe = new XElement("Services", info.Select(s => new XElement("Service", s.Select(x => new XElement(x.Key, x.Value)))));
			xe.Save(file);
		}

		private List<ServiceInfo> GetServicesInformation()
		{
			var info = new List<ServiceInfo>();
			using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Service"))
			{
				var firstRun = true;
				//iterating throw all services
				foreach (var child in searcher.Get())
				{
					//check props on first iteration
					if (firstRun)
					{
						// Service properties are checked once, against the first service returned.
						serviceProps = CheckProperties(child, serviceProps, "Win32_Service");
					}

					var sinfo = new ServiceInfo();
					foreach (string prop in serviceProps)
					{
						var val = child[prop] == null ? "" : child[prop].ToString();
						sinfo.Add(prop, val);
					}
					//collecting process info
					int id;
					// The id stays 0 when parsing fails, which takes the no-process path below.
					Int32.TryParse(child["ProcessID"].ToString(), out id);
					// Passing firstRun lets the process property list be checked against the first
					// service's process.
					GetServiceProcessInformation(id, sinfo, firstRun);

					firstRun = false;
					info.Add(sinfo);
				}
			}

			return info;
		}

		private void GetServiceProcessInformation(int processId, ServiceInfo info, bool firstRun)
		{
			// After the first service, an id of 0 or less skips the query and fills empty values.
			// On the first service the query still runs so that processProps can be narrowed
			// against a real Win32_Process object.
			if (processId <= 0 && !firstRun)
			{
				foreach (string prop in processProps)
					info.Add(prop, "");

				info.Add("ProcessOwner", string.Empty);
				return;
			}

			var wmiQuery = string.Format("SELECT * FROM Win32_Process WHERE ProcessID={0}", processId);
			using (var searcher = new ManagementObjectSearcher(wmiQuery))
			{
				var processList = searcher.Get();
				// Only the first matching process is used. If the query returns nothing, no
				// process columns or owner are added for this service.
				foreach (var item in processList)
				{
					using (ManagementObject process = (ManagementObject)item)
					{
						if (firstRun)
						{
							processProps = CheckProperties(process, processProps, "Win32_Process");
						}

						foreach (string prop in processProps)
						{
							//for properties from NotStarting state
							var val = "";
							// Requiring processId > 0 blanks values taken from the first-run query
							// that ran for a service without a process.
							if (process[prop] != null && processId > 0)
								val = process[prop].ToString();

							info.Add(prop, val);
						}

						//getting process owner
						var ownerInfo = process.InvokeMethod("GetOwner", null, null);
						// The owner is stored as "Domain\User", or empty when either part is
						// missing.
						if (ownerInfo["Domain"] != null && ownerInfo["User"] != null)
						{
							info.Add("ProcessOwner", string.Format("{0}\\{1}", ownerInfo["Domain"], ownerInfo["User"]));
						}
						else
						{
							info.Add("ProcessOwner", string.Empty);
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Logs requested names the object lacks. It returns those it has, in requested order, with
		/// duplicates dropped by Intersect.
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

		public class TaskMetadata : TaskMetadata<ServicesInfoTask>
		{
			public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
			{
			}

			public override IEnumerable<TaskServiceKey> PluginKeys
			{
				get
				{
					// Registers this task under the "services" key for machine definition files.
					return new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "services") };
				}
			}
		}

	}//class

	/// <summary>
	/// Maps each service property, and its process columns, to string values.
	/// </summary>
	class ServiceInfo : Dictionary<string, string>
	{

	}
}
