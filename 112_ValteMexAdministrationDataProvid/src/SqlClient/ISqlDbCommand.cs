/*
 * Describes a SQL command as its text plus a flag marking it as a stored procedure.
 */
namespace ValteMex.Administration.DataProviders.SqlClient
{
    public interface ISqlDbCommand
    {
        bool IsProcedure { get; }

        string GetSqlQuery();
    }
}
