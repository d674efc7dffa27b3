namespace ValteMex.Packaging.Contract.PostActions.Database
{
    using System.Collections.Generic;

    /// <summary>
    /// Manages prepared database tasks.
    /// </summary>
    public interface IPreparedTaskManager
    {
        /// <summary>
        /// Gets all prepared tasks that are known by this instance.
        /// </summary>
        IEnumerable<IPreparedTask> GetAllPreparedTasks();
    }
}
