/*
 * Stores committed tasks in a directory as one XML file per task, named
 * "{package}.{id}.committed", and mirrors them in an in-memory dictionary keyed by task ID. The
 * private constructor loads every matching file once. AddTask writes a new file and then adds the
 * entry to memory, and RemoveAllCommittedTasks clears memory and then deletes the files. Script
 * text is written as Base64 of its UTF-8 bytes and decoded on load, and a null script stays null
 * in both directions.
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
using ValteMex.Packaging.Contract.PostActions.Database;

namespace ValteMex.Packaging.Core.PostActions.Database
{
    public class CommittedTaskManagerDisk : ICommittedTaskManager
    {
        /// <summary>
        /// The directory may not exist yet. Load and DeleteAllTasks treat a missing directory as
        /// empty, and AddTask creates it on first use.
        /// </summary>
        private readonly string directory;
        private readonly IDictionary<Guid, ICommittedTask> tasks;

        public static ICommittedTaskManager Create(string directory)
        {
            return new CommittedTaskManagerDisk(directory);
        }

        /// <summary>
        /// Reads only top-level "*.committed" files. An exception from XDocument.Load,
        /// deserialization or Base64 decoding stops the whole load, so the manager is not
        /// constructed.
        /// </summary>
        private static IEnumerable<ICommittedTask> Load(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return Enumerable.Empty<ICommittedTask>();
            }

            var serializer = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces();

            var files = Directory.GetFiles(directory, "*.committed");

            var list = new List<ICommittedTask>();

            foreach (var file in files)
            {
                XDocument xDocument = XDocument.Load(file);
                var result = serializer.Deserialize(xDocument.Root);

                // The stored package string is wrapped back into a PackageID, and each script goes
                // through FromBase64OrNull, which turns a stored null back into "no script".
                var item = new CommittedTask
                {
                    ID = result.ID,
                    Order = result.Order,
                    Package = new PackageID(result.Package),
                    BeforeActionSqlScript = FromBase64OrNull(result.BeforeActionSqlScript),
                    UninstallActionSqlScript = FromBase64OrNull(result.UninstallActionSqlScript)
                };

                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Deletes only "*.committed" files. The directory itself and any other files in it are
        /// left in place.
        /// </summary>
        private static void DeleteAllTasks(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            var files = Directory.GetFiles(directory, "*.committed");

            foreach (var file in files)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Encodes the script as UTF-8 and then as Base64. For example, "ab" becomes the bytes 0x61
        /// 0x62 and then "YWI=". Null passes through unchanged so that "no script" can be told
        /// apart from an empty script.
        /// </summary>
        private static string ToBase64OrNull(string text)
        {
            if (text == null)
            {
                return null;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException on text that is not valid Base64.
        /// </summary>
        private static string FromBase64OrNull(string text)
        {
            if (text == null)
            {
                return null;
            }

            byte[] bytes = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// The in-memory form, which holds the decoded scripts that callers of GetAllCommittedTasks
        /// see.
        /// </summary>
        private class CommittedTask : ICommittedTask
        {
            public Guid ID { get; set; }

            public PackageID Package { get; set; }

            public int Order { get; set; }

            public string BeforeActionSqlScript { get; set; }

            public string UninstallActionSqlScript { get; set; }
        }

        /// <summary>
        /// The on-disk shape of a record. The element names set the file format, so renaming them
        /// stops existing files from loading as before.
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

            [XmlElement("beforeActionSqlScriptBase64")]
            public string BeforeActionSqlScript { get; set; }

            [XmlElement("uninstallActionSqlScriptBase64")]
            public string UninstallActionSqlScript { get; set; }
        }

        private CommittedTaskManagerDisk(string directory)
        {
            this.directory = directory;
            var items = Load(directory);
            // ToDictionary throws ArgumentException if two files hold the same ID.
            tasks = new ConcurrentDictionary<Guid, ICommittedTask>(items.ToDictionary(item => item.ID, item => item));
        }

        public IEnumerable<ICommittedTask> GetAllCommittedTasks()
        {
            // Returns an array copy, so the caller keeps a stable list even after
            // RemoveAllCommittedTasks or AddTask changes the dictionary.
            return tasks.Values.ToArray();
        }

        public ICommittedTask AddTask(IPreparedTask task, int order)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // A fresh Guid is made on every call, so adding the same prepared task twice creates
            // two separate records and two files.
            CommittedTask item = new CommittedTask
            {
                ID = Guid.NewGuid(),
                Order = order,
                Package = task.Package,
                BeforeActionSqlScript = task.BeforeActionSqlScript,
                UninstallActionSqlScript = task.UninstallActionSqlScript
            };

            var storageItem = new CommittedTaskStorage
            {
                ID = item.ID,
                Order = order,
                Package = task.Package.Value,
                BeforeActionSqlScript = ToBase64OrNull(task.BeforeActionSqlScript),
                UninstallActionSqlScript = ToBase64OrNull(task.UninstallActionSqlScript)
            };

            var serializer = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces();

            var xml = serializer.Serialize(storageItem);

            XDocument document = new XDocument(xml);

            // For a package "P", the file is "P.<guid>.committed", which matches the pattern used
            // by Load and DeleteAllTasks.
            using (var writer = new XmlTextWriter(Path.Combine(directory, $"{storageItem.Package}.{storageItem.ID}.committed"), Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                document.Save(writer);
            }

            // Memory is updated only after the file has been saved. If saving throws, the task is
            // not added to the dictionary.
            tasks.Add(storageItem.ID, item);

            return item;
        }

        public void RemoveAllCommittedTasks()
        {
            // Memory is cleared before the files are deleted. If a File.Delete call throws, the
            // dictionary is already empty, but the remaining files are loaded again by the next
            // manager created for this directory.
            tasks.Clear();
            DeleteAllTasks(directory);
        }
    }
}
