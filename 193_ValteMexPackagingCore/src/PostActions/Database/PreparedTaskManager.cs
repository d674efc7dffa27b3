/*
 * Loads prepared database tasks from the top-level "*.sqlpack" files of a directory when Create is
 * called. Each file is deserialized into PreparedTask, converted with GetPreparedTask, and kept in
 * a fixed array that GetAllPreparedTasks returns. A missing directory gives a manager with no
 * tasks, and a file that fails to load or deserialize makes Create throw.
 */
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.Database;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.Packaging.Core.PostActions.Database
{
    public class PreparedTaskManager : IPreparedTaskManager
    {
        private readonly IEnumerable<IPreparedTask> tasks;

        public static IPreparedTaskManager Create(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return new PreparedTaskManager(Enumerable.Empty<IPreparedTask>());
            }

            var files = Directory.GetFiles(
                        directory,
                        "*.sqlpack",
                        SearchOption.TopDirectoryOnly);

            var serializer = XmlCleanSerializer<PreparedTask>.CreateForOrionNamespaces();

            var list = new List<IPreparedTask>();
            foreach (var file in files)
            {
                XDocument xDocument = XDocument.Load(file);
                PreparedTask result = serializer.Deserialize(xDocument.Root);
                var task = result.GetPreparedTask();
                list.Add(task);
            }
            return new PreparedTaskManager(list);
        }

        private PreparedTaskManager(IEnumerable<IPreparedTask> tasks)
        {
            // ToArray evaluates the sequence once, so repeated FirstOrDefault calls by callers do
            // not reread anything.
            this.tasks = tasks.ToArray();
        }

        public IEnumerable<IPreparedTask> GetAllPreparedTasks()
        {
            return tasks;
        }
    }
}
