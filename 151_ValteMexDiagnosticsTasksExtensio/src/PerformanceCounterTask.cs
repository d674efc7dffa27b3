/*
 * Samples a configured list of performance counters and writes their values to a per-task CSV in
 * the zip. It also builds one merged CSV that all instances share. Each constructor raises a
 * static pending count, and each Run lowers it in its finally block. The Run that brings the count
 * to zero drains the static queue of row blocks into PerformanceCounters_merged.csv. So the merged
 * file appears only after every constructed instance has run, and it holds rows only from runs
 * that reached the enqueue step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.IoC;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class PerformanceCounterTask : Task
    {
        public class TaskMetadata : TaskMetadata<PerformanceCounterTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "performancecounter") };

        }

        private static readonly ILogger log = Installer.GetLogger<PerformanceCounterTask>();

        private readonly string _outputFile;
        private readonly List<Counter> _counters = new List<Counter>();
        private const string CsvHeader = "Category Name,CounterName,Instance Name,Value";
        private const string MergedResultFileName = "PerformanceCounters_merged.csv";
        /// <summary>
        /// Shared by all instances: the number of constructed tasks whose Run has not yet finished.
        /// </summary>
        private static int _pendingTasksCount = 0;
        /// <summary>
        /// Each entry is one task's rows with no header, each row ending in a newline, so entries
        /// can be written back to back under a single header.
        /// </summary>
        private static readonly ConcurrentQueue<string> MergedResults = new ConcurrentQueue<string>();

        public PerformanceCounterTask(XmlNode node) : base(node)
        {
            // The count rises at construction, not at Run, so a task that is built but never run
            // keeps the count above zero and the merged file is not written.
            Interlocked.Increment(ref _pendingTasksCount);
            _outputFile = GetAttribute(node, "OutputFile");

            foreach (XmlNode counterNode in node.ChildNodes)
            {
                if (counterNode.Name == "counter")
                {
                    // Only child elements named exactly "counter" become counters; all other
                    // children are skipped.
                    _counters.Add(Counter.GetCounter(counterNode));
                }
            }
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            string tempFile = null;
            try
            {
                // Sampling happens before the temp file exists. If it throws, both outputs are
                // skipped, but the finally block still lowers the pending count.
                RunCounters();

                tempFile = Path.GetTempFileName();
                var sb = new StringBuilder();
                using (StreamWriter csvFile = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    csvFile.WriteLine(CsvHeader);
                    foreach (Counter counter in _counters)
                    {
                        string counterValue = counter.ToString();
                        // Counters that render as null or empty are left out of both the task file
                        // and the merged block.
                        if (!String.IsNullOrEmpty(counterValue))
                        {
                            csvFile.WriteLine(counterValue);
                            sb.AppendLine(counterValue);
                        }
                    }
                }
                zipStream.AddFile(tempFile, _outputFile);
                MergedResults.Enqueue(sb.ToString());
            }
            finally
            {
                this.DeleteFile(tempFile, log);
                // Interlocked keeps the count correct when tasks finish on different threads, and
                // only the thread that sees zero writes the merged file.
                if (Interlocked.Decrement(ref _pendingTasksCount) == 0)
                {
                    AddMergedResultToZip(zipStream);
                }
            }
        }

        private void RunCounters()
        {
            bool addDelay;
            do
            {
                foreach (var counter in _counters)
                {
                    counter.Run();
                }
                // The loop repeats while any counter reports a positive Span, sleeping for the
                // smallest such span each time. It ends only when every counter's Span is zero or
                // negative.
                var delayTime = GetNextQueryTime();
                if (delayTime != 0)
                {
                    addDelay = true;
                    Thread.Sleep(delayTime);
                }
                else
                {
                    addDelay = false;
                }
            } while (addDelay);
        }

        private int GetNextQueryTime()
        {
            var result = 0;
            foreach (var counter in _counters)
            {
                if (counter.Span.TotalMilliseconds > 0)
                {
                    if (result == 0)
                    {
                        // The first positive span seeds the result because 0 also means "no
                        // delay". Example: spans of 0, 2000 and 500 ms give 0 skipped, then 2000,
                        // then 500.
                        result = (int)counter.Span.TotalMilliseconds;
                    }
                    else
                    {
                        result = (int)Math.Min(result, counter.Span.TotalMilliseconds);
                    }
                }
            }
            return result;
        }

        private void AddMergedResultToZip(IZipArchive zipStream)
        {
            string tempFile = null;

            try
            {
                tempFile = Path.GetTempFileName();
                using (StreamWriter writer = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    writer.WriteLine(CsvHeader);
                    string result;
                    // Drains everything queued so far; TryDequeue returns false once the queue is
                    // empty, which ends the loop.
                    while (MergedResults.TryDequeue(out result))
                    {
                        writer.Write(result);
                    }
                }
                zipStream.AddFile(tempFile, MergedResultFileName);
            }
            catch (Exception ex)
            {
                // Errors while writing the merged file are logged and not rethrown.
                log.LogError($"An error occured while saving merged result to zip file. Error: {ex}");
            }
            finally
            {
                if (tempFile != null)
                {
                    this.DeleteFile(tempFile, log);
                }
            }
        }
    }
}
