/*
 * Keeps the record of committed website tasks twice: in memory, and on disk as one indented UTF-8
 * XML file per task in a directory. Construction reads every matching file in the directory into a
 * concurrent dictionary keyed by task ID. AddTask writes a new file first and only then adds the
 * entry. RemoveAllCommittedTasks clears the dictionary and then deletes the files. Because each
 * file carries the task ID, a later instance created for the same directory sees the tasks an
 * earlier one added.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.Website;

namespace ValteMex.Packaging.Core.PostActions.Website
{
    public class CommittedTaskManagerDisk : ICommittedTaskManager
    {
        /// <summary>
        /// The filter and the extension must stay in step: Load and DeleteAllTasks find exactly the
        /// files that AddTask names with FileExtension.
        /// </summary>
        private const string FileFilter = "*.committedWeb";
        private const string FileExtension = "committedWeb";

        private readonly string directory;
        private readonly IDictionary<Guid, ICommittedTask> tasks;

        /// <summary>
        /// The constructor is private, so this factory is the only way to get an instance, and it
        /// loads the directory's tasks at once.
        /// </summary>
        public static ICommittedTaskManager Create(string directory)
        {
            return new CommittedTaskManagerDisk(directory);
        }

        /// <summary>
        /// A missing directory yields no tasks, so a first run starts empty. A file that cannot be
        /// parsed throws out of XDocument.Load or Deserialize and stops the whole load.
        /// </summary>
        private static IEnumerable<ICommittedTask> Load(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return Enumerable.Empty<ICommittedTask>();
            }

            var serializer = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces();
            string[] files = Directory.GetFiles(directory, FileFilter);
            var tasks = new List<ICommittedTask>();

            foreach (string filename in files)
            {
                var document = XDocument.Load(filename);
                CommittedTaskStorage storage = serializer.Deserialize(document.Root);

                // A stored task without a files element gets an empty list instead of null, so
                // callers can always enumerate Files.
                var task = new CommittedTask
                    {
                        ID = storage.ID,
                        Order = storage.Order,
                        Compiled = storage.Compiled,
                        Package = new PackageID(storage.Package),
                        Files = storage.Files ?? Enumerable.Empty<string>().ToList()
                    };

                tasks.Add(task);
            }

            return tasks;
        }

        private static void DeleteAllTasks(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            foreach (string task in Directory.GetFiles(directory, FileFilter))
            {
                File.Delete(task);
            }
        }

        private CommittedTaskManagerDisk(string directory)
        {
            this.directory = directory;

            // ToDictionary throws if two files hold the same ID, so a duplicated task file makes
            // construction fail.
            tasks = new ConcurrentDictionary<Guid, ICommittedTask>(Load(directory).ToDictionary(item => item.ID, item => item));
        }

        public IEnumerable<ICommittedTask> GetAllCommittedTasks()
        {
            // Returns an array copy, so callers enumerate a snapshot that later adds or clears do
            // not change.
            return tasks.Values.ToArray();
        }

        public ICommittedTask AddTask(IPreparedTask task, int order)
        {
            // The directory is created lazily on the first add, which is why Load and
            // DeleteAllTasks must tolerate its absence.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var committedTask = new CommittedTask();
            committedTask.ID = Guid.NewGuid();
            committedTask.Order = order;
            committedTask.Compiled = task.Compiled;
            committedTask.Package = task.Package;
            // The file list is read once into an array, and the stored copy is built from that
            // same array, so the memory and disk forms list identical files.
            committedTask.Files = task.GetFileList().ToArray();

            var committedStorage = new CommittedTaskStorage();
            committedStorage.ID = committedTask.ID;
            committedStorage.Order = order;
            committedStorage.Compiled = task.Compiled;
            committedStorage.Package = task.Package.Value;
            committedStorage.Files = committedTask.Files.ToList();

            XElement element = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces().Serialize(committedStorage);
            var document = new XDocument(element);

            // The file name joins the package value, the new ID and the extension, for example
            // "<package>.<id>.committedWeb". The fresh GUID keeps names distinct when the same
            // package is committed again.
            using (var writer = new XmlTextWriter(Path.Combine(directory, committedStorage.Package + "." + committedStorage.ID + "." + FileExtension), Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                document.Save(writer);
            }

            // The entry is added only after the file has been saved, so a failed write leaves no
            // in-memory task without a file.
            tasks.Add(committedStorage.ID, committedTask);
            return committedTask;
        }

        public void RemoveAllCommittedTasks()
        {
            // The in-memory tasks are cleared before any file is deleted; if a delete throws, the
            // files that remain reappear the next time the directory is loaded.
            tasks.Clear();
            DeleteAllTasks(directory);
        }

        /// <summary>
        /// The in-memory form handed to callers; unlike the storage class, it holds Package as a
        /// PackageID.
        /// </summary>
        private class CommittedTask : ICommittedTask
        {
            public Guid ID { get; set; }
            public PackageID Package { get; set; }
            public bool Compiled { get; set; }
            public int Order { get; set; }
            public IEnumerable<string> Files { get; set; }
        }

        /// <summary>
        /// The XML shape of each task file. Existing files are read back with these element names,
        /// so renaming one stops older files from loading that value.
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

            [XmlElement("files")]
            public List<string> Files { get; set; }

            /// <summary>
            /// A file without a compiled element reads back as false.
            /// </summary>
            [XmlElement("compiled")]
            [DefaultValue(false)]
            public bool Compiled { get; set; }
        }
    }
}
