/*
 * Loads prepared menu-item tasks, either from the "*.menuitems" files at the top level of a
 * directory or from one XML string. Each source is deserialized as a PreparedMenuItemsTask and
 * turned into an IPreparedTask with GetPreparedTask. The result is held as a fixed array that
 * GetAllPreparedTasks returns as is.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ValteMex.Packaging.Contract.PostActions.MenuItems;

namespace ValteMex.Packaging.Core.PostActions.MenuItems
{
    public class MenuItemsPreparedTaskManager : IPreparedMenuItemsTaskManager
    {
        private readonly IEnumerable<IPreparedTask> tasks;

        public static IPreparedMenuItemsTaskManager Create(string directory)
        {
            // A directory that is missing, or null, gives an empty manager instead of an error.
            if (!Directory.Exists(directory))
            {
                return new MenuItemsPreparedTaskManager(Enumerable.Empty<IPreparedTask>());
            }

            var files = Directory.GetFiles(directory, "*.menuitems", SearchOption.TopDirectoryOnly);
            var tasks = new List<IPreparedTask>();
            foreach (var file in files)
            {
                // Opened for reading only; a malformed file throws and stops Create.
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    tasks.Add(ParsePreparedTask(stream));
                }
            }

            return new MenuItemsPreparedTaskManager(tasks);
        }

        public IEnumerable<IPreparedTask> GetAllPreparedTasks()
        {
            return tasks;
        }

        internal static IPreparedMenuItemsTaskManager CreateFromXml(string xmlString)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
            {
                return new MenuItemsPreparedTaskManager(new List<IPreparedTask>() {ParsePreparedTask(stream)});
            }
        }

        private static IPreparedTask ParsePreparedTask(Stream stream)
        {
            var xmlSerializer = XmlCleanSerializer<PreparedMenuItemsTask>.CreateForOrionNamespaces();

            XDocument xDocument = XDocument.Load(stream);
            return xmlSerializer.Deserialize(xDocument.Root).GetPreparedTask();
        }

        /// <summary>
        /// ToArray takes a copy of the sequence, so a lazy source is read only once, here.
        /// </summary>
        private MenuItemsPreparedTaskManager(IEnumerable<IPreparedTask> tasks)
        {
            this.tasks = tasks.ToArray();
        }
    }
}
