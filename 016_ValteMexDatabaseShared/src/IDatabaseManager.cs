/*
 * Checks for, creates and drops databases by name; CreateDatabase also returns a string.
 */
namespace ValteMex.Database.Shared
{
    public interface IDatabaseManager
    {
        bool DatabaseExists(string databaseName);

        string CreateDatabase(string databaseName);

        void DropDatabase(string databaseName);
    }
}
