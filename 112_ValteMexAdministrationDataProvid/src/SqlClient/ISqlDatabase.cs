/*
 * Declares execute and read calls in two overloads each: one standalone, and one that takes a
 * given IUnitOfWork.
 */
namespace ValteMex.Administration.DataProviders.SqlClient
{
    public interface ISqlDatabase
    {
        void Execute(ISqlDbCommand sqlCommand);
        void Execute(ISqlDbCommand sqlCommand, IUnitOfWork unitOfWork);
        T Read<T>(ISqlDbQuery<T> sqlQuery);
        T Read<T>(ISqlDbQuery<T> sqlQuery, IUnitOfWork unitOfWork);
    }
}
