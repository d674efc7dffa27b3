/*
 * Lists running Windows processes through the WMI Win32_Process class and saves them to the
 * diagnostics zip in one or more formats, "xml" and "txt". GetProcessesInformation builds one
 * ProcessInfo per process, optionally filtered by a case-insensitive regex on Caption. Each
 * ProcessInfo holds the requested properties plus the owner and a CPU usage sample. Run then calls
 * Save once per requested format, and each call writes a temp file and adds it as OutputFile with
 * the format as extension. Errors are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using ValteMex.DepInjectedClassWalker.IoC;
using ValteMex.Diags.Extensions.Common;
using ValteMex.DepInjectedClassWalker.Interfaces;
using IZipArchive = ValteMex.Diags.Extensions.Common.IZipArchive;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class RunningProcessesTask : Task
    {
        public class TaskMetadata : TaskMetadata<RunningProcessesTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get {return new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "processes")};}
            }
        }

        private static readonly ILogger log = Installer.GetLogger<RunningProcessesTask>();
        private readonly string outputFile;
        private readonly string outputFormats;
        private readonly string processNameRegex;
        private string[] properties;

        public RunningProcessesTask(XmlNode node) : base(node)
        {
            outputFile = GetAttribute(node, "OutputFile");
            outputFormats = GetAttribute(node, "OutputFormats");
            string propertiesText = GetAttribute(node, "Properties", true);
            if (string.IsNullOrEmpty(propertiesText))
            {
                // Used when the Properties attribute is missing or empty.
                propertiesText = "Caption,ProcessId,CommandLine,WorkingSetSize";
            }

            // Spaces are removed before splitting, so "Caption, ProcessId" gives the names Caption
            // and ProcessId.
            properties = propertiesText.Replace(" ", "").Split(',');
            processNameRegex = GetAttribute(node, "ProcessNameRegex", true);
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Getting processes information");

            // "XML, Txt" becomes "xml" and "txt", producing two zip entries.
            string[] formats = this.outputFormats.Replace(" ", "").ToLower().Split(',');
            try
            {
                List<ProcessInfo> result = GetProcessesInformation();
                foreach (string format in formats)
                {
                    Save(result, format, zipStream);
                }
            }
            catch (Exception e)
            {
                log.LogError("Failed to get processes information. Error: " + e);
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
                        // An unknown format writes nothing, but the empty temp file is still added
                        // under that extension.
                        default: 
                            log.LogWarning("Unknown storage format " + format + " in get processes information task");
                            break;
                    }
                }

                zipStream.AddFile(tempFileName, outputFile + "." + format);
            }
            catch (Exception e)
            {
                log.LogError($"Failed to save processes information in {format} format. Error: {e}");
            }
            finally
            {
                TryDeleteTempFile(tempFileName);
            }
        }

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
            {
                return;
            }

            var first = info.First();
            // Column widths start at each header name's length and grow to the longest value in
            // that column.
            var header = first.ToDictionary(o => o.Key, o => o.Key.Length);
            foreach (var processInfo in info)
            {
                foreach (var key in processInfo.Keys)
                {
                    header[key] = Math.Max(header[key], processInfo[key].Length);
                }
            }

            // Doubled braces escape, so each column yields a placeholder like "{0,-11}  ":
            // left-aligned, padded to its width, then two spaces. The keys Caption and ProcessId
            // with a longest caption of "svchost.exe" give "{0,-11}  {1,-9}  ".
            var rowFormat = "{{{0},-{1}}}  ";
            var rowFormatBuilder = new StringBuilder();
            int columnIndex = 0;
            foreach (var keyValue in header)
            {
                rowFormatBuilder.AppendFormat(rowFormat, columnIndex++, keyValue.Value);
            }
            rowFormat = rowFormatBuilder.ToString();

            file.WriteLine(rowFormat, first.Keys.ToArray());
            // The second row is a dashed underline as wide as each column.
            file.WriteLine(rowFormat, header.Select(c => new string('-', c.Value)).ToArray());
            foreach (var processInfo in info)
            {
                file.WriteLine(rowFormat, processInfo.Values.ToArray());
            }
        }

        private void WriteXml(List<ProcessInfo> info, StreamWriter file) 
        {
            // One Process element per entry, with a child element named after each key that holds
            // its value.
            XElement xml = new XElement(
                "Processes",
                info.Select(s => new XElement("Process", s.Select(x => new XElement(x.Key, x.Value)))));

            xml.Save(file);
        }

        private List<ProcessInfo> GetProcessesInformation()
        {
            var result = new List<ProcessInfo>();

            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Process"))
            {
                bool processFirst = true;
                var processList = searcher.Get();
                // The regex is built once per run and matches anywhere in the Caption, ignoring
                // case.
                var regex = !string.IsNullOrEmpty(processNameRegex) ? new Regex(processNameRegex, RegexOptions.IgnoreCase) : null;

                foreach (ManagementObject processInfo in processList)
                {
                    if (regex!=null)
                    {
                        var name = processInfo["Caption"].ToString();
                        if(!regex.IsMatch(name)) {continue;}
                    }

                    // Only the first process that passes the filter is checked; properties is
                    // narrowed to the names Win32_Process actually has, and that narrowed list
                    // stays in the field for later processes and later runs.
                    if (processFirst)
                    {
                        properties = CheckProperties(processInfo, properties, "Win32_Process");
                    }

                    var info = new ProcessInfo();
                    foreach (var property in properties)
                    {
                        var propertyValue = processInfo[property] == null ? "" : processInfo[property].ToString();
                        info.Add(property, propertyValue);
                    }
                    info.Add("ProcessOwner", GetProcessOwner(processInfo));
                    processFirst = false;

                    // ProcessId is read from the WMI object itself, so it is available even when
                    // that property is not in the requested list.
                    info.Add("CPUUsage", GetProcessesCPUUsage(Convert.ToInt32(processInfo["ProcessId"])).ToString());

                    result.Add(info);
                }
            }

            return result;
        }

        public string GetProcessOwner(ManagementBaseObject process)
        {
            try
            {
                var c = ((ManagementObject)process).InvokeMethod("GetOwner", null, null);
                if (c != null && c["Domain"] != null && c["User"] != null)
                {
                    return string.Format("{0}\\{1}", c["Domain"], c["User"]);
                }
            }
            catch { }
            return string.Empty;
        }

        private string[] CheckProperties(ManagementBaseObject mo, string[] props, string context)
        {
            // result holds every property name the WMI object exposes; requested names not among
            // them are warned about and dropped.
            var result = mo.Properties.OfType<PropertyData>().Select(o => o.Name).ToArray();

            foreach (var prop in props.Except(result))
            {
                log.LogWarning("Unknown " + context + " property " + prop + " in get services information task");
            }

            return props.Intersect(result).ToArray();
        }

        public float GetProcessesCPUUsage(int id)
        {
            try
            {
                const string counter = "% Processor Time";
                var processCounter = new PerformanceCounter("Process", counter, GetProcessInstanceName(id));
                // Rate counters need two samples: the first NextValue only primes the counter, and
                // the one-second sleep sets the sampling window. The sleep runs once per process,
                // so 100 matching processes take at least 100 seconds.
                processCounter.NextValue();
                Thread.Sleep(1000);
                // The counter reports usage summed over all cores, so a reading of 200 on a 4-core
                // machine becomes 50.
                return processCounter.NextValue() / Environment.ProcessorCount;
            }
            catch (Exception e)
            {
                log.LogError($"Failed to get CPU usage of {id}.  Error: {e}");
                return 0.0f;
            }
        }

        /// <summary>
        /// Counter instances for processes that share a name are named "name", "name#1", "name#2"
        /// and so on. The method returns the one whose "ID Process" raw value equals id, and falls
        /// back to the bare process name.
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
    }
    
    /// <summary>
    /// Maps each property name to its text value; the txt writer relies on every entry having the
    /// same keys as the first.
    /// </summary>
    class ProcessInfo : Dictionary<string, string>
    {
    }
}
