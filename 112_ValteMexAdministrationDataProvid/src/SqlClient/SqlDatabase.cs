using System;
using System.Data;
using System.Linq;
using System.Reflection;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.SqlClient
{
    /// <summary>
    /// Runs commands and queries on the Orion database. Each public property of a command other
    /// than IsProcedure is passed as the parameter of the same name (@Name); enums go as their
    /// names, as the queries read them back, and null as DBNull. Without a unit of work, each call
    /// opens and closes its own connection.
    /// </summary>
    public class SqlDatabase : ISqlDatabase
    {
        private readonly IUnitOfWorkFactory unitOfWorkFactory;

        public SqlDatabase(IUnitOfWorkFactory unitOfWorkFactory)
        {
            Require.NotNull(unitOfWorkFactory, nameof(unitOfWorkFactory));

            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public void Execute(ISqlDbCommand sqlCommand)
        {
            using (IUnitOfWork unitOfWork = Connect())
            {
                Execute(sqlCommand, unitOfWork);
            }
        }

        public void Execute(ISqlDbCommand sqlCommand, IUnitOfWork unitOfWork)
        {
            using (IDbCommand command = CreateCommand(sqlCommand, unitOfWork))
            {
                command.ExecuteNonQuery();
            }
        }

        public T Read<T>(ISqlDbQuery<T> sqlQuery)
        {
            using (IUnitOfWork unitOfWork = Connect())
            {
                return Read(sqlQuery, unitOfWork);
            }
        }

        public T Read<T>(ISqlDbQuery<T> sqlQuery, IUnitOfWork unitOfWork)
        {
            using (IDbCommand command = CreateCommand(sqlQuery, unitOfWork))
            using (IDataReader reader = command.ExecuteReader())
            {
                return sqlQuery.Read(reader);
            }
        }

        private IUnitOfWork Connect()
        {
            IUnitOfWork unitOfWork = unitOfWorkFactory.Create();
            try
            {
                unitOfWork.Connect();
                return unitOfWork;
            }
            catch
            {
                unitOfWork.Dispose();
                throw;
            }
        }

        private static IDbCommand CreateCommand(ISqlDbCommand sqlCommand, IUnitOfWork unitOfWork)
        {
            Require.NotNull(sqlCommand, nameof(sqlCommand));
            Require.NotNull(unitOfWork, nameof(unitOfWork));

            IDbCommand command = unitOfWork.CreateCommand();
            command.CommandText = sqlCommand.GetSqlQuery();
            command.CommandType = sqlCommand.IsProcedure ? CommandType.StoredProcedure : CommandType.Text;

            foreach (PropertyInfo property in sqlCommand.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.Name != nameof(ISqlDbCommand.IsProcedure)))
            {
                object value = property.GetValue(sqlCommand);
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@" + property.Name;
                parameter.Value = value == null ? DBNull.Value : value is Enum ? value.ToString() : value;
                command.Parameters.Add(parameter);
            }

            return command;
        }
    }
}
