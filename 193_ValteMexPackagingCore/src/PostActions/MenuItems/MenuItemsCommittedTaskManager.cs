/*
 * Keeps committed menu-item tasks in memory, keyed by a Guid made for each task, and can mirror
 * each one as its own XML file in a directory. The private constructor reads every matching file
 * once, so the manager shows the disk only as it was when it was created. AddTask writes the file
 * first and then adds the entry to the dictionary. RemoveAllCommittedTasks clears the dictionary
 * and deletes the files. With a null or empty directory nothing touches the disk, and
 * CreateFromXml relies on that to build a manager from one XML string. On disk the package id is a
 * string; in memory it is a PackageID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.MenuItems;

namespace ValteMex.Packaging.Core.PostActions.MenuItems
{
    public class MenuItemsCommittedTaskManager : ICommittedMenuItemsTaskManager
    {
        /// <summary>
        /// Matches the names AddTask writes, which end in "." plus FileExtension, so other files in
        /// the same directory are neither loaded nor deleted.
        /// </summary>
        private const string FileFilter = "*." + FileExtension;

        private const string FileExtension = "committedMenuItems";

        /// <summary>
        /// May be null or empty, and then both loading and writing are skipped.
        /// </summary>
        private readonly string directory;

        /// <summary>
        /// Built with ToDictionary, so two files that hold the same id make the constructor throw.
        /// </summary>
        private readonly Dictionary<Guid, ICommittedMenuItemsTask> tasks;

        /// <summary>
        /// Parses every matching file in turn; one unreadable or malformed file throws out of the
        /// constructor and no manager is made.
        /// </summary>
        private static IEnumerable<ICommittedMenuItemsTask> Load(string directory)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                return Enumerable.Empty<ICommittedMenuItemsTask>();
            }

            var files = Directory.GetFiles(directory, FileFilter);
            List<ICommittedMenuItemsTask> tasks = new List<ICommittedMenuItemsTask>();
            foreach (var file in files)
            {
                using (FileStream stream = new FileStream(file, FileMode.Open))
                {
                    tasks.Add(ParseCommitedTask(stream));
                }
            }

            return tasks;
        }
        
        private static void DeleteAllTasks(string directory)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                return;
            }

            var files = Directory.GetFiles(directory, FileFilter);
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Deserializes the root element into the storage shape, then turns the stored package
        /// string back into a PackageID.
        /// </summary>
        private static ICommittedMenuItemsTask ParseCommitedTask(Stream stream)
        {
            var xmlSerializer = XmlCleanSerializer<CommittedTaskStorage>.CreateForOrionNamespaces();
            var xDocument = XDocument.Load(stream);
            var taskTemp = xmlSerializer.Deserialize(xDocument.Root);
            return new CommittedTask
            {
                ID = taskTemp.ID,
                Order = taskTemp.Order,
                Package = new PackageID(taskTemp.Package),
                MenuItems = taskTemp.MenuItems,
            };
        }

        private MenuItemsCommittedTaskManager(string directory)
        {
            this.directory = directory;
            var tasks = Load(directory);

            this.tasks = tasks.ToDictionary(item => item.ID, item => item);
        }

        public static ICommittedMenuItemsTaskManager Create(string directory)
        {
            return new MenuItemsCommittedTaskManager(directory);
        }
        
        /// <summary>
        /// Passing null as the directory makes Load return nothing and makes later AddTask calls
        /// stay in memory only.
        /// </summary>
        internal static ICommittedMenuItemsTaskManager CreateFromXml(string xmlString)
        {
            var manager = new MenuItemsCommittedTaskManager(null);

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
            {
                var task = ParseCommitedTask(stream);
                manager.tasks.Add(task.ID, task);
            }

            return manager;
        }
        
        public IEnumerable<ICommittedMenuItemsTask> GetAllCommittedTasks()
        {
            return tasks.Values.ToArray();
        }

        /// <summary>
        /// Each call makes a new Guid, so adding the same prepared task twice records it twice.
        /// Because the file is written before the dictionary add, a failed write leaves memory
        /// unchanged. For package "P" the file is named "P.{id}.committedMenuItems".
        /// </summary>
        public ICommittedMenuItemsTask AddTask(IPreparedTask task, int order)
        {
            var committedTask = new CommittedTask
            {
                ID = Guid.NewGuid(),
                Order = order,
                Package = task.Package,
                MenuItems = task.MenuItems
            };

            if (!string.IsNullOrEmpty(directory))
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                var committedTaskStorage = new CommittedTaskStorage
                {
                    ID = committedTask.ID,
                    Order = order,
                    Package = task.Package.Value,
                    MenuItems = committedTask.MenuItems
                };

                XElement element = XmlCleanSerializer<CommittedTaskStorage>
                    .CreateForOrionNamespaces().Serialize(committedTaskStorage);

                XDocument document = new XDocument(element);

                using (
                    XmlTextWriter writer = new XmlTextWriter(
                        Path.Combine(directory, $"{committedTaskStorage.Package}.{committedTaskStorage.ID}.{ FileExtension}"),
                        Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    document.Save(writer);
                }
            }

            tasks.Add(committedTask.ID, committedTask);

            return committedTask;
        }

        /// <summary>
        /// Memory is cleared before the files are deleted, so a failed delete still leaves this
        /// instance empty while some files stay for the next load.
        /// </summary>
        public void RemoveAllCommittedTasks()
        {
            tasks.Clear();

            DeleteAllTasks(directory);
        }

        class CommittedTask : ICommittedMenuItemsTask
        {
            public Guid ID { get; set; }

            public PackageID Package { get; set; }

            public int Order { get; set; }

            public List<MenuItem> MenuItems { get; set; }
        }

        /// <summary>
        /// XmlElement on the list writes each item as a repeated "menuItem" element with no wrapper
        /// element.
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
            
            [XmlElement("menuItem")]
            public List<MenuItem> MenuItems { get; set; }
        }
    }
}
