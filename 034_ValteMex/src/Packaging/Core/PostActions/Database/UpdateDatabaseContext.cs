/*
 * Carries the inputs of a database update: the state file path, the SQL executor, the committed
 * and prepared task managers, and the variables. CreateDefault is the factory that returns a new
 * context instance.
 */
namespace ValteMex.Packaging.Core.PostActions.Database
{
    using ValteMex.Packaging.Contract;
    using ValteMex.Packaging.Contract.PostActions.Database;
    using System.Collections.Generic;

    public sealed class UpdateDatabaseContext
    {
        public static UpdateDatabaseContext CreateDefault(
            string currentStateFile,
            IDatabaseExecutor dbExecutor,
            ICommittedTaskManager committedTaskManager,
            IPreparedTaskManager preparedTaskManager,
            IDictionary<string, string> variables)
        {
            return new UpdateDatabaseContext();
        }
    }
}
