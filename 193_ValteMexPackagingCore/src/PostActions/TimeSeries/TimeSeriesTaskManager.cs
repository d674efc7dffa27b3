/*
 * Loads prepared time-series tasks from the .timeseries XML files in one directory and serves them
 * as a fixed list. Create deserializes each file into a PreparedTimeSeriesTask and converts it to
 * a TimeSeriesPreparedTask that carries the package ID and the tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.TimeSeries;

namespace ValteMex.Packaging.Core.PostActions.TimeSeries
{
    [XmlType("preparedTask")]
    [XmlRoot("preparedTask")]
    public class PreparedTimeSeriesTask
    {
        [XmlElement("packageId")]
        public string PackageId { get; set; }
        [XmlElement("version")]
        public string Version { get; set; }

        [XmlElement("table")]
        public List<TimeSeriesTable> Tables { get; set; }

        /// <summary>
        /// Builds the in-memory task, wrapping the package string in a PackageID and passing on the
        /// same tables list.
        /// </summary>
        public IPreparedTask GetPreparedTask()
        {
            return new TimeSeriesTaskManager.TimeSeriesPreparedTask() { Package = new PackageID(PackageId), Tables = Tables };
        }
    }

    public class TimeSeriesTaskManager : IPreparedTaskManager
    {
        public static IPreparedTaskManager Create(string directory)
        {
            // A missing directory yields a manager with no tasks instead of an error, while any
            // file that fails to parse throws out of Create.
            if (!Directory.Exists(directory)) return new TimeSeriesTaskManager(Enumerable.Empty<IPreparedTask>());
            // Only the top level is searched, so files in subdirectories are ignored.
            var files = Directory.GetFiles(directory, "*.timeseries", SearchOption.TopDirectoryOnly);
            var tasks = new List<IPreparedTask>();
            foreach (var file in files)
            {
                // Each stream is closed once its task is parsed, so no file stays open after
                // Create returns.
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    tasks.Add(ParsePreparedTask(stream));
                }
            }

            return new TimeSeriesTaskManager(tasks);
        }

        public IEnumerable<IPreparedTask> GetAllPreparedTasks()
        {
            return _tasks;
        }

        private static IPreparedTask ParsePreparedTask(Stream stream)
        {
            var serializer = XmlCleanSerializer<PreparedTimeSeriesTask>.CreateForOrionNamespaces();
            var document = XDocument.Load(stream);
            var prepared = serializer.Deserialize(document.Root);

            return prepared.GetPreparedTask();
        }
        
        public class TimeSeriesPreparedTask : IPreparedTask 
        {
            public PackageID Package { get; set; }
            public List<TimeSeriesTable> Tables { get; set; }
        }

        private readonly IEnumerable<IPreparedTask> _tasks;

        private TimeSeriesTaskManager(IEnumerable<IPreparedTask> tasks)
        {
            // ToArray takes a snapshot, so every call to GetAllPreparedTasks returns the same
            // tasks in the same order.
            _tasks = tasks.ToArray();
        }
    }
}
