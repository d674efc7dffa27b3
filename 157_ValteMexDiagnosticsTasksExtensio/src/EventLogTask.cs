/*
 * Exports a Windows event log, named by the task element's LogName attribute, to a CSV entry in
 * the diagnostics zip. The constructor reads the log name, the output path and an optional entry
 * cap. Run writes the CSV to a temp file, adds it to the archive and deletes it, and it logs
 * failures instead of throwing them. DumpLog walks the entries from newest to oldest.
 */
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.Contract;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Diags.Extensions.Common.Util;
using ValteMex.Diags.Strings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class EventLogTask : Task
    {
        #region LOGGING

        private static readonly ILogger log = global::ValteMex.DepInjectedClassWalker.IoC.Installer.GetLogger<EventLogTask>();

        public class TaskMetadata : TaskMetadata<EventLogTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider) { }
            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[]
                {
                new TaskServiceKey(
                    FileExtensionSettings.MachineDefinitionsExtension,
                    "eventlog"),
                };
        }

        #endregion LOGGING

        private readonly String logName;
        private readonly String outputFile;
        /// <summary>
        /// Remains 0, meaning no limit, when MaxEntryCount is empty or not a valid integer.
        /// </summary>
        private readonly Int32 maxEntryCount;

        public EventLogTask(XmlNode node)
            : base(GetDescription(node))
        {
            logName = Task.GetAttribute(node, "LogName", false);
            outputFile = Task.GetAttribute(node, "OutputFile", false);
            String maxEntryCountString = Task.GetAttribute(node, "MaxEntryCount", true);
            if (maxEntryCountString.Length > 0)
            {
                try
                {
                    maxEntryCount = Convert.ToInt32(maxEntryCountString);
                }
                catch (FormatException)
                {
                    // A malformed value falls back to 0 rather than failing the task.
                    maxEntryCount = 0;
                }
            }
        }

        public override void Run(IZipArchive zipStream, IDictionary<String, String> dupWatcher, IDictionary<String, Object> runtimeParams)
        {
            log.LogDebug("Exporting " + logName + " event log");
            // GetTempFileName creates an empty file, so OpenOrCreate opens an existing file.
            String outputPath = Path.GetTempFileName();

            try
            {
                using (StreamWriter csvFile = new StreamWriter(File.Open(outputPath, FileMode.OpenOrCreate), System.Text.Encoding.UTF8))
                {
                    // Disposing the writer flushes the CSV before the file is added to the
                    // archive.
                    DumpLog(csvFile);
                }

                zipStream.AddFile(outputPath, outputFile);
                return;
            }
            catch (System.Exception ex)
            {
                log.LogError($"Failed to export the {logName} evtn log. Error: {ex}");
                return;
            }
            finally
            {
                // The temp file is deleted on success and on failure alike.
                DeleteFile(outputPath, log);
            }
        }

        private void DumpLog(StreamWriter csvFile)
        {
            // This local shadows the static logger within this method.
            var log = new EventLog(logName);
            int entries = 0;

            csvFile.WriteLine("Entry Type, Generated Time, Source, Category, Computer, Message");
            EventLogEntryCollection logEntries = log.Entries;

            // Iterates from the last index to the first, so the newest entries come first, and the
            // cap keeps the most recent ones.
            for (int i = logEntries.Count - 1; i >= 0; i--)
            {
                EventLogEntry entry = logEntries[i];

                DiagnosticsHelper.AddCsvEntry(csvFile, entry.EntryType.ToString());
                DiagnosticsHelper.AddCsvEntry(csvFile, entry.TimeGenerated.ToString());
                DiagnosticsHelper.AddCsvEntry(csvFile, entry.Source);
                DiagnosticsHelper.AddCsvEntry(csvFile, entry.Category);
                DiagnosticsHelper.AddCsvEntry(csvFile, entry.MachineName);
                DiagnosticsHelper.AddCsvEntry(csvFile, entry.Message);
                csvFile.WriteLine();

                // A limit of 0 means no limit; otherwise at most maxEntryCount entries are written.
                if (++entries >= maxEntryCount && maxEntryCount > 0)
                {
                    break;
                }
            }

        }
        /// <summary>
        /// Uses the Description attribute when it is present and non-empty. Otherwise it formats a
        /// resource string with the log name.
        /// </summary>
        private static String GetDescription(XmlNode node)
        {
            String description = Task.GetAttribute(node, "Description", true);
            if (!String.IsNullOrEmpty(description))
            {
                return description;
            }
            return String.Format(Resources.DIAGNCODE_VB1_5, Task.GetAttribute(node, "LogName", false));
        }
    }
}
