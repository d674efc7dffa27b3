/*
 * Keeps a record of committed time-series tasks both in memory and as one XML file per task in a
 * directory. The constructor reads every matching file into a dictionary keyed by task ID. AddTask
 * writes a new file and then adds the task to that dictionary, and RemoveAllCommittedTasks empties
 * the dictionary and deletes the files. Two shapes are used: a public XML-serializable storage
 * class that holds the package as a string, and a private in-memory class that holds it as a
 * PackageID; Load and AddTask convert between them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.TimeSeries;

namespace ValteMex.Packaging.Core.PostActions.TimeSeries
{
    public class CommitedTaskManager : ICommittedTaskManager
    {
        /// <summary>
        /// FileFilter must match this extension, so that files written by AddTask are found again
        /// by Load and DeleteAllTasks.
        /// </summary>
        private const string FileExtension = "committedTimeseries";
        private const string FileFilter = "*.committedTimeseries";

        private readonly string _directory;

        /// <summary>
        /// Filled once in the constructor from disk and afterwards changed only by AddTask and
        /// RemoveAllCommittedTasks; IDs are unique keys, so adding an existing ID throws.
        /// </summary>
        private readonly IDictionary<Guid, ICommittedTask> _tasks;

        /// <summary>
        /// Storage shape for one task file; because TableNames is a list, each name is written as
        /// its own tableName element.
        /// </summary>
        [XmlType("committedTask")]
        [XmlRoot("committedTask")]
        public class CommittedTaskStorage
        {
            [XmlElement("id")]
            public Guid ID { get; set; }
            [XmlElement("packageId")]
            public string Package { get; set; }
            [XmlElement("order")]
            public int Order { get; set; }
            [XmlElement("tableName")]
            public List<string> TableNames { get; set; }
        }

        private class CommittedTask : ICommittedTask
        {
            public Guid ID { get; set; }
            public PackageID Package { get; set; }
            public int Order { get; set; }
            public IEnumerable<string> TableNames { get; set; }
        }

        /// <summary>
        /// Only the top level of the directory is read; a missing directory yields no tasks, while
        /// a file that cannot be loaded or deserialized throws out of the constructor.
        /// </summary>
        private static IEnumerable<ICommittedTask> Load(string directory)
        {
            if (!Directory.Exists(directory)) return Enumerable.Empty<ICommittedTask>();

            var serializer = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces();

            var files = Directory.GetFiles(directory, FileFilter);
            var tasks = new List<ICommittedTask>();
            foreach (var file in files)
            {
                var fileData = XDocument.Load(file);
                var task = serializer.Deserialize(fileData.Root);

                var committedTask = new CommittedTask();
                committedTask.ID = task.ID;
                committedTask.Order = task.Order;
                committedTask.Package = new PackageID(task.Package);
                committedTask.TableNames = task.TableNames;

                tasks.Add(committedTask);
            }

            return tasks;
        }

        public CommitedTaskManager(string directory)
        {
            _directory = directory;
            var tasks = Load(directory);
            // ToDictionary throws if two files carry the same ID, so every ID on disk must be
            // distinct.
            _tasks = new ConcurrentDictionary<Guid, ICommittedTask>(tasks.ToDictionary(item => item.ID, item => item));
        }

        public IEnumerable<ICommittedTask> GetAllCommittedTasks()
        {
            return _tasks.Values;
        }

        public ICommittedTask AddTask(IPreparedTask task, int order)
        {
            // The directory is created on demand, since the constructor accepts a directory that
            // does not exist yet.
            if (!Directory.Exists(_directory))
            {
                Directory.CreateDirectory(_directory);
            }

            // in-memory model
            var committedTask = new CommittedTask();
            committedTask.ID = Guid.NewGuid();
            committedTask.Order = order;
            // The table names are copied into a new list, so later changes to the prepared task's
            // tables do not alter this record.
            committedTask.TableNames = task.Tables.Select(x => x.Name).ToList();
            committedTask.Package = task.Package;

            //change model for serialization
            var committedTaskStorage = new CommittedTaskStorage();
            committedTaskStorage.ID = committedTask.ID;
            committedTaskStorage.Order = order;
            committedTaskStorage.Package = task.Package.Value;
            committedTaskStorage.TableNames = task.Tables.Select(x => x.Name).ToList();

            // XML document
            var committedTaskStorageSerializer = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces();
            var xml = committedTaskStorageSerializer.Serialize(committedTaskStorage);
            var document = new XDocument(xml);

            // Create file
            var fileName = committedTaskStorage.Package + "." + committedTaskStorage.ID + "." + FileExtension;
            using (var file = new XmlTextWriter(Path.Combine(_directory, fileName), Encoding.UTF8))
            {
                file.Formatting = Formatting.Indented;
                document.Save(file);
            }

            // The task enters memory only after its file has been saved, so a failed write never
            // leaves the task in memory.
            _tasks.Add(committedTaskStorage.ID, committedTask);
            return committedTask;
        }

        private static void DeleteAllTasks(string directory)
        {
            if (!Directory.Exists(directory)) return;

            var files = Directory.GetFiles(directory, FileFilter);
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }

        public void RemoveAllCommittedTasks()
        {
            // Memory is cleared before files are deleted, so if a delete throws, the remaining
            // files are loaded again by the next manager created for this directory.
            _tasks.Clear();
            DeleteAllTasks(_directory);
        }

        public static CommitedTaskManager Create(string directory)
        {
            return new CommitedTaskManager(directory);
        }
    }
}
