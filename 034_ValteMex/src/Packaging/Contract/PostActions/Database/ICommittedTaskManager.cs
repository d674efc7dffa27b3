namespace ValteMex.Packaging.Contract.PostActions.Database
{
    using System.Collections.Generic;

    /// <summary>
    /// Manager of committed database tasks.
    /// </summary>
    public interface ICommittedTaskManager
    {
        /// <summary>
        /// Gets all committed tasks known by this instance.
        /// </summary>
        IEnumerable<ICommittedTask> GetAllCommittedTasks();

        /// <summary>
        /// Adds a <paramref name="task"/> to this manager.
        /// </summary>
        ICommittedTask AddTask(IPreparedTask task, int order);

        /// <summary>
        /// This method removes all committed tasks from this manager
        /// </summary>
        void RemoveAllCommittedTasks();
    }
}
