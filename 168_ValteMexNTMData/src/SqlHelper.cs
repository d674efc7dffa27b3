using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace ValteMex.NTM.Data
{
    /// <summary>
    /// Runs SQL over the connection of a map store's provider. The provider's connection is reused, not disposed here.
    /// </summary>
    public class SqlHelper
    {
        private readonly ConnectionProviderBase provider;

        public SqlHelper(ConnectionProviderBase provider)
        {
            this.provider = provider;
        }

        public int ExecuteNonQuery(string query, params DbParameter[] parameters)
        {
            return ExecuteNonQuery(null, query, parameters);
        }

        public int ExecuteNonQuery(DbTransaction transaction, string sql, params DbParameter[] commandParameters)
        {
            using (var command = CreateCommand(transaction, sql, commandParameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Without variables the statement runs once; with them it runs once per row, the row's values set on the
        /// parameters by position, and the affected rows are summed.
        /// </summary>
        public int ExecuteNonQuery(DbTransaction transaction, string sql, IEnumerable<DbParameter> commandParameters, IEnumerable<IList> variables = null)
        {
            var parameters = commandParameters?.ToArray();
            if (variables == null)
            {
                return ExecuteNonQuery(transaction, sql, parameters);
            }
            var affected = 0;
            using (var command = CreateCommand(transaction, sql, parameters))
            {
                foreach (var row in variables)
                {
                    for (var i = 0; i < parameters.Length; i++)
                    {
                        parameters[i].Value = row[i] ?? DBNull.Value;
                    }
                    affected += command.ExecuteNonQuery();
                }
            }
            return affected;
        }

        public int ExecuteNonQuery(string query, IEnumerable<DbParameter> parameters, IEnumerable<IList> values)
        {
            return ExecuteNonQuery(null, query, parameters, values);
        }

        /// <summary>
        /// Runs every batch in one transaction; an error rolls all of them back.
        /// </summary>
        public void ExecuteNonQueryTransaction(IEnumerable<string> batches)
        {
            using (var transaction = provider.OpenConnection.BeginTransaction())
            {
                foreach (var batch in batches)
                {
                    ExecuteNonQuery(transaction, batch);
                }
                transaction.Commit();
            }
        }

        public object ExecuteScalar(string sql, IEnumerable<DbParameter> parameters = null)
        {
            using (var command = CreateCommand(null, sql, parameters))
            {
                return command.ExecuteScalar();
            }
        }

        public T ExecuteReader<T>(DbTransaction transaction, string sql, Func<DbDataReader, T> convert, params DbParameter[] commandParameters)
        {
            using (var command = CreateCommand(transaction, sql, commandParameters))
            using (var reader = command.ExecuteReader())
            {
                return convert(reader);
            }
        }

        public T ExecuteReader<T>(DbTransaction transaction, string sql, Func<DbDataReader, T> convert, IEnumerable<DbParameter> commandParameters)
        {
            return ExecuteReader(transaction, sql, convert, commandParameters?.ToArray());
        }

        public T ExecuteReader<T>(string sql, Func<DbDataReader, T> convert, params DbParameter[] commandParameters)
        {
            return ExecuteReader(null, sql, convert, commandParameters);
        }

        public T ExecuteReader<T>(Func<DbDataReader, T> executor, string query, params DbParameter[] parameters)
        {
            return ExecuteReader(null, query, executor, parameters);
        }

        public DataTable ExecuteDataTable(string sql, IEnumerable<DbParameter> parameters = null)
        {
            using (var command = CreateCommand(null, sql, parameters))
            using (var adapter = provider.ProvideDbDataAdapter(command))
            {
                var table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        public static T GetValue<T>(DbDataReader reader, string column, T defaultValue)
        {
            return reader.GetValue(column, defaultValue);
        }

        private DbCommand CreateCommand(DbTransaction transaction, string sql, IEnumerable<DbParameter> parameters)
        {
            var command = provider.OpenConnection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = transaction;
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters.Where(p => p != null).ToArray());
            }
            return command;
        }
    }
}

namespace ValteMex.NTM.Data
{
    public static class DataReaderExtensions
    {
        /// <summary>
        /// The column's value, or the default when it is null.
        /// </summary>
        public static T GetValue<T>(this DbDataReader reader, string column, T defaultValue)
        {
            var value = reader[column];
            return value == null || value is DBNull ? defaultValue : (T)value;
        }
    }
}
