/*
 * Implements ICommittedTaskManager over a SqlConnection factory that the caller supplies and the
 * instance keeps for its whole life.
 */
namespace ValteMex.Orion.Packages
{
    using ValteMex.Packaging.Contract.PostActions.Database;

    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    public class DatabaseCommittedTaskDAL
        : ICommittedTaskManager
    {
        private readonly Func<SqlConnection> connectionFactory;

        /// <summary>
        /// Only stores the factory and never calls it, so no connection is opened and construction
        /// cannot fail on connectivity.
        /// </summary>
        public DatabaseCommittedTaskDAL(Func<SqlConnection> connectionFactory)
        {
            this.connectionFactory = connectionFactory;
        }

        public IEnumerable<ICommittedTask> GetAllCommittedTasks()
        {
            return Enumerable.Empty<ICommittedTask>();
        }

        public ICommittedTask AddTask(IPreparedTask task, int order)
        {
            return null;
        }

        public void RemoveAllCommittedTasks()
        {
        }
    }
}
