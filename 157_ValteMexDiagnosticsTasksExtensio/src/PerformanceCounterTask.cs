/*
 * Samples a configured set of performance counters, writes their readings to a CSV entry in the
 * diagnostics zip, and also builds one merged CSV across every instance of this task. Each
 * constructor raises a static pending count, and each Run lowers it in its finally block, so
 * whichever run brings the count to zero writes the merged file. Run first polls the counters
 * through RunCounters. It then writes the per-task CSV and queues the same lines in a static
 * concurrent queue, which AddMergedResultToZip drains.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.DepInjectedClassWalker.IoC;
using IZipArchive = ValteMex.Diags.Extensions.Common.IZipArchive;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class PerformanceCounterTask : Task
    {
        private static readonly ILogger log = Installer.GetLogger<PerformanceCounterTask>();
        /// <summary>
        /// Shared by the per-task file and the merged file, so the merged file has one header
        /// followed by the bare data lines of every task.
        /// </summary>
        private const string CsvHeader = "Category Name,CounterName,Instance Name,Value";
        private readonly string _outputFile;
        private readonly List<Counter> _counters = new List<Counter>();
        /// <summary>
        /// Shared across all instances: raised once per constructed task and lowered once per
        /// finished Run, through Interlocked because runs may overlap on different threads.
        /// </summary>
        private static int _pendingTasksCount = 0;
        /// <summary>
        /// Holds each finished task's CSV lines without a header; drained once by the run that
        /// drops the pending count to zero.
        /// </summary>
        private static readonly ConcurrentQueue<string> MergedResults = new ConcurrentQueue<string>();

        public class TaskMetadata : TaskMetadata<PerformanceCounterTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get { return new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "performancecounter") }; }
            }
        }

        public PerformanceCounterTask(System.Xml.XmlNode node) : base(node)
        {
            // need to call before using it, because of potential race condition
            Interlocked.Increment(ref _pendingTasksCount);
            _outputFile = GetAttribute(node, "OutputFile");

            // Only child elements named "counter" become counters; other children are ignored.
            foreach (System.Xml.XmlNode propertyNode in node.ChildNodes)
            {
                if (propertyNode.Name == "counter")
                {
                    _counters.Add(Counter.GetCounter(propertyNode));
                }
            }
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            string tempFile = null;

            try
            {
                RunCounters();

                tempFile = Path.GetTempFileName();
                
                var sb = new StringBuilder();
                using (var file = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    file.WriteLine(CsvHeader);
                    // Lines whose text is null or empty are skipped in both outputs, so the
                    // per-task file and the merged text hold the same rows.
                    foreach (var counter in _counters)
                    {
                        var capacityLine = counter.ToString();
                        if (string.IsNullOrEmpty(capacityLine)) { continue; }

                        file.WriteLine(capacityLine);
                        sb.AppendLine(capacityLine);
                    }
                }

                zipStream.AddFile(tempFile, _outputFile);
                // Enqueued only after the entry is zipped; if anything above throws, this task
                // adds nothing to the merged file but still counts down below.
                MergedResults.Enqueue(sb.ToString());
            }
            finally
            {
                DeleteFile(tempFile, log);

                // Runs even when sampling or writing failed, so a failing task does not hold back
                // the merged file; the exception itself still propagates after this block.
                if (Interlocked.Decrement(ref _pendingTasksCount) == 0)
                {
                    AddMergedResultToZip(zipStream);
                }
            }
        }

        private void RunCounters()
        {
            bool retrieveCounterDataAgain;

            // Every pass runs each counter, then sleeps for the shortest positive Span; the loop
            // stops only when GetNextQueryTime returns 0, meaning no counter reports a positive
            // Span.
            do
            {
                foreach (var counter in _counters)
                    counter.Run();

                var sleepTime = GetNextQueryTime();
                if (sleepTime != 0)
                {
                    retrieveCounterDataAgain = true;
                    Thread.Sleep(sleepTime);
                }
                else
                {
                    retrieveCounterDataAgain = false;
                }
            } while (retrieveCounterDataAgain);
        }

        /// <summary>
        /// Returns the smallest positive Span in whole milliseconds, or 0 when none is positive;
        /// spans of 0, 5 s and 2 s give 2000, and fractional milliseconds are dropped by the int
        /// cast.
        /// </summary>
        private int GetNextQueryTime()
        {
            var shortestSpan = 0;

            foreach (var counter in _counters)
            {
                if (counter.Span.TotalMilliseconds > 0)
                {
                    if (shortestSpan == 0)
                        shortestSpan = (int)counter.Span.TotalMilliseconds;
                    else
                        shortestSpan = (int)Math.Min(shortestSpan, counter.Span.TotalMilliseconds);
                }
            }

            return shortestSpan;
        }

        private void AddMergedResultToZip(IZipArchive zipStream)
        {
            string tempFile = null;

            try
            {
                tempFile = Path.GetTempFileName();

                using (var file = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    file.WriteLine(CsvHeader);
               
                    string mergedResult;
                    // Each dequeued chunk already ends in a newline from AppendLine, so Write
                    // joins them without extra separators.
                    while (MergedResults.TryDequeue(out mergedResult))
                    {
                        file.Write(mergedResult);
                    }
                }

                zipStream.AddFile(tempFile, "PerformanceCounters_merged.csv");
            }
            catch (Exception e)
            {
                log.LogError($"An error occured while saving merged result to zip file. Error: {e}");
            }
            finally
            {
                if (tempFile != null)
                {
                    DeleteFile(tempFile, log);
                }
            }
        }
    }
}
