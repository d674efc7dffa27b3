/*
 * Collects a snapshot of Windows services through WMI and stores it in the task's zip archive. Run
 * calls GetServicesInformation, which builds one ServiceInfo row per Win32_Service object: the
 * configured service properties, then the configured properties of the service's Win32_Process,
 * then a ProcessOwner entry filled by GetServiceProcessInformation. On the first row,
 * CheckProperties narrows serviceProps and processProps to names WMI actually exposes, and later
 * rows reuse the narrowed lists. Run then rewrites VirtualSize in megabytes and calls Save once
 * per requested format, which writes XML or an aligned text table to a temporary file and adds it
 * to the archive.
 */
using Microsoft.Extensions.Logging;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.DepInjectedClassWalker.IoC;
using ValteMex.Diags.Extensions.Common;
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
        /// Not readonly because GetServicesInformation replaces it with the checked subset on the
        /// first WMI row; the same holds for processProps.
        /// </summary>
        private string[] serviceProps;
        private string[] processProps;

        public ServicesInfoTask(XmlNode node) : base(node)
        {
            outputFile = GetAttribute(node, "OutputFile", false);
            outputFormats = GetAttribute(node, "OutputFormats", false);

            var propertiessRowValue = GetAttribute(node, "ServiceProps", true);
            if (string.IsNullOrEmpty(propertiessRowValue))
            {
                propertiessRowValue = "Name,ProcessId,StartName,State,Status";
            }

            // Spaces are stripped before splitting, so "Name, State" yields ["Name","State"]; an
            // empty piece from a trailing comma is later dropped by CheckProperties with a
            // warning.
            serviceProps = propertiessRowValue.Replace(" ", "").Split(',');
            
            propertiessRowValue = GetAttribute(node, "ProcessProps", true);
            if (string.IsNullOrEmpty(propertiessRowValue))
            {
                propertiessRowValue = "VirtualSize";
            }

            processProps = propertiessRowValue.Replace(" ", "").Split(',');
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Getting services information");
            // Format names are lowercased so "XML, Txt" becomes ["xml","txt"], matching the case
            // labels in Save.
            var formats = outputFormats.Replace(" ", "").ToLower().Split(',');

            try
            {
                // A failure anywhere in the WMI query lands in the outer catch, so no format is
                // saved at all.
                var servicesInfo = GetServicesInformation();

                //process virtual sizes
                foreach (var service in servicesInfo)
                {
                    try
                    {
                        if (service.ContainsKey("VirtualSize") && !string.IsNullOrEmpty(service["VirtualSize"]))
                        {
                            // Integer division truncates: 2147483648 bytes / 1048576 gives "2048
                            // MB". A parse failure is logged and leaves the raw value for that
                            // service only.
                            service["VirtualSize"] = $"{long.Parse(service["VirtualSize"]) / (1024 * 1024)} MB";
                        }
                    }
                    catch (Exception e)
                    {
                        log.LogError($"Failed to convert virtual size to megabytes. Error: {e}");
                    }
                }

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

        private void Save(List<ServiceInfo> info, string format, IZipArchive zipStream)
        {
            string tempFile = null;

            try
            {
                tempFile = tempFile = Path.GetTempFileName();

                // The writer is disposed before AddFile runs, so the temporary file is complete
                // when it is added to the archive.
                using (var fileStream = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    switch (format)
                    {
                        case "xml":
                            WriteXml(info, fileStream);
                            break;
                        case "txt":
                            WriteTxt(info, fileStream);
                            break;
                        // For an unknown format nothing is written, but the empty temporary file
                        // is still added under that extension.
                        default:
                            log.LogWarning("Unknown storage format " + format + " in get services information task");
                            break;
                    }
                }

                // Entry name is the OutputFile attribute plus the format, e.g. "services.txt".
                zipStream.AddFile(tempFile, outputFile + "." + format);
            }
            catch (Exception e)
            {
                log.LogError($"Failed to save services information in {format} format. Error: {e}");
            }
            finally
            {
                // Deletion runs whether or not saving succeeded; a failed delete is only logged so
                // it cannot hide the earlier result.
                try
                {
                    if (tempFile != null)
                    {
                        File.Delete(tempFile);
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
            if (info.Count <= 0)
            {
                return;
            }

            var first = info.First();
            // Column widths start at each header length and grow to the longest value, keyed by
            // the first row's property names.
            var dict = first.ToDictionary(o => o.Key, o => o.Key.Length);

            foreach (var serviceInfo in info)
            {
                foreach (var key in serviceInfo.Keys)
                {
                    dict[key] = Math.Max(dict[key], serviceInfo[key].Length);
                }
            }

            var template = "{{{0},-{1}}}  ";
            var formatString = new StringBuilder();
            var pos = 0;
            foreach (var length in dict)
            {
                // Each column becomes "{index,-width}" plus two spaces; widths 7 and 7 give
                // "{0,-7}  {1,-7}  ", left-aligning every cell.
                formatString.AppendFormat(template, pos++, length.Value);
            }

            var line = formatString.ToString();
            // Header row, then a row of dashes as wide as each column, then one row per service
            // using the same format string.
            file.WriteLine(line, first.Keys.ToArray());
            file.WriteLine(line, dict.Select(c => new string('-', c.Value)).ToArray());

            foreach (var serviceInfo in info)
            {
                file.WriteLine(line, serviceInfo.Values.ToArray());
            }
        }

        private void WriteXml(List<ServiceInfo> info, StreamWriter file)
        {
            // Each row becomes a Service element whose child elements are named after the property
            // keys.
            var root = new XElement("Services", info.Select(s => new XElement("Service", s.Select(x => new XElement(x.Key, x.Value)))));
            root.Save(file);
        }

        private List<ServiceInfo> GetServicesInformation()
        {
            var result = new List<ServiceInfo>();
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Service"))
            {
                var first = true;
                foreach (var mo in searcher.Get())
                {
                    if (first)
                    {
                        // Only the first WMI object is used to validate names; later objects read
                        // the already-filtered list.
                        serviceProps = CheckProperties(mo, serviceProps, "Win32_Service");
                    }

                    var serviceInfo = new ServiceInfo();
                    foreach (var prop in serviceProps)
                    {
                        var value = mo[prop] == null ? "" : mo[prop].ToString();
                        serviceInfo.Add(prop, value);
                    }

                    // ProcessID is read directly, whatever serviceProps contains; a value that
                    // fails to parse leaves processId at 0.
                    int.TryParse(mo["ProcessID"].ToString(), out var processId);

                    // The first flag is passed along so the process property list is also
                    // validated only once.
                    GetServiceProcessInformation(processId, serviceInfo, first);
                    first = false;
                    result.Add(serviceInfo);
                }
            }

            return result;
        }

        private void GetServiceProcessInformation(int processId, ServiceInfo info, bool firstRun)
        {
            // Services without a process after the first row get blank process columns and owner
            // without a WMI query, keeping the same keys as other rows. The first row is always
            // queried so processProps can be checked.
            if (processId <= 0 && !firstRun)
            {
                foreach (var prop in processProps)
                {
                    info.Add(prop, "");
                }

                info.Add("ProcessOwner", string.Empty);

                return;
            }
            using (var searcher = new ManagementObjectSearcher(string.Format("SELECT * FROM Win32_Process WHERE ProcessID={0}", processId)))
            {
                using (var processEnumerator = searcher.Get().GetEnumerator())
                {
                    // If no process matches, the row gets no process columns or ProcessOwner.
                    if (!processEnumerator.MoveNext())
                    {
                        return;
                    }

                    using (var process = (ManagementObject)processEnumerator.Current)
                    {
                        if (firstRun)
                        {
                            processProps = CheckProperties(process, processProps, "Win32_Process");
                        }

                        foreach (var prop in processProps)
                        {
                            var value = "";
                            // Values stay empty when processId is not positive, which only happens
                            // on the first row.
                            if (process[prop] != null && processId > 0)
                            {
                                value = process[prop].ToString();
                            }

                            info.Add(prop, value);
                        }

                        var outParams = process.InvokeMethod("GetOwner", null, null); //Method returns ManagementBaseObject

                        if (outParams["Domain"] != null && outParams["User"] != null)
                        {
                            info.Add("ProcessOwner", $"{outParams["Domain"]}\\{outParams["User"]}");
                        }
                        else
                        {
                            info.Add("ProcessOwner", string.Empty);
                        }
                    }
                }
            }

        }

        private string[] CheckProperties(ManagementBaseObject mo, string[] props, string context)
        {
            // Intersect keeps the order of props and removes duplicates; matching is
            // case-sensitive, so a name differing only in case is dropped with a warning.
            var available = mo.Properties.OfType<PropertyData>().Select(o => o.Name).ToArray();

            foreach (var prop in props.Except(available))
            {
                log.LogWarning("Unknown " + context + " property " + prop + " in get services information task");
            }

            return props.Intersect(available).ToArray();
        }

        public class TaskMetadata : TaskMetadata<ServicesInfoTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            /// <summary>
            /// Registers the task under the key "services" for the machine definitions file
            /// extension.
            /// </summary>
            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    return new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "services") };
                }
            }
        }
    }

    /// <summary>
    /// One output row: property names mapped to string values, added as service properties, process
    /// properties, then ProcessOwner.
    /// </summary>
    class ServiceInfo : Dictionary<string, string>
    {
    }
}
