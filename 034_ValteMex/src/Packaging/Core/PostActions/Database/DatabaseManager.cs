/*
 * Starts the database update for packages from an UpdateDatabaseContext. It logs a start message
 * through a static logger shared by all instances.
 */
namespace ValteMex.Packaging.Core.PostActions.Database
{
    using ValteMex.Packaging.Contract.PostActions.Database;
    using ValteMex.Logging;

    public class DatabaseManager
    {
        private static readonly Log log = new Log();

        public void UpdateDatabase(UpdateDatabaseContext updateDatabaseContext)
        {
            log.Info("Starting database update for packages ...");
        }
    }
}
