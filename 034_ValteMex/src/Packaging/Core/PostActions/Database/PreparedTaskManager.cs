/*
 * Exposes prepared database tasks through IPreparedTaskManager. Create builds an instance, and the
 * private constructor stores its own array copy of the given tasks.
 */
namespace ValteMex.Packaging.Core.PostActions.Database
{
    using ValteMex.Packaging.Contract.PostActions.Database;
    using System.Collections.Generic;
    using System.Linq;

    public class PreparedTaskManager : IPreparedTaskManager
    {
        private readonly IEnumerable<IPreparedTask> tasks;

        public static IPreparedTaskManager Create (string directory)
        {
            // The instance is built over an empty list, so GetAllPreparedTasks yields no tasks.
            return new PreparedTaskManager(new List<IPreparedTask>());
        }

        private PreparedTaskManager (IEnumerable<IPreparedTask> tasks)
        {
            // ToArray snapshots the sequence, so later changes to the source collection do not
            // show through GetAllPreparedTasks.
            this.tasks = tasks.ToArray();
        }

        public IEnumerable<IPreparedTask> GetAllPreparedTasks ()
        {
            return tasks;
        }
    }
}
