namespace ValteMex.Orion.FluentSqlClientProxy
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;

	/// <summary>
	/// Holds the command text, type and parameters, and sends itself to ISqlClient on each Execute
	/// call, so the same command can be run more than once.
	/// </summary>
	internal class FluentSqlClientCommand : IFluentSqlClientCommand
	{
		private readonly Dictionary<string, SqlParameter> parametersMap;
		private readonly ISqlClient sqlClient;

		public string CommandText { get; private set; }

		public CommandType CommandType { get; private set; }

		public IEnumerable<SqlParameter> Parameters
		{
			get
			{
				// Dictionary order is not guaranteed, so stored procedure parameters should be
				// bound by name and not by position.
				return parametersMap.Values;
			}
		}

		public FluentSqlClientCommand(ISqlClient sqlClient, string commandText, CommandType commandType)
		{
			this.sqlClient = sqlClient;
			CommandText = commandText;
			CommandType = commandType;
			parametersMap = new Dictionary<string, SqlParameter>();
		}

		/// <summary>
		/// Adds <see cref="SqlParameter"/> instance to the <see cref="IFluentSqlClientCommand"/> parameters collection.
		/// </summary>
		/// <param name="parameter">Instance of <see cref="SqlParameter"/> which should be added to collection of parameters.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientCommand"/> class.</returns>
		/// <exception cref="ArgumentNullException">In case parameter is null.</exception>
		/// <exception cref="ArgumentException">
		/// In case Name of parameter is null or whitespaces or parameter with same name has been
		/// already added.
		/// </exception>
		public IFluentSqlClientCommand WithParameter(SqlParameter parameter)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException("parameter");
			}
			if (string.IsNullOrWhiteSpace(parameter.ParameterName))
			{
				throw new ArgumentException("Name of SqlParameter is null reference or whitespace.", "parameter");
			}

			// The name is changed on the caller's own SqlParameter object, so that caller sees the
			// "@" afterwards.
			if (!parameter.ParameterName.StartsWith("@", StringComparison.Ordinal))
			{
				parameter.ParameterName = "@" + parameter.ParameterName;
			}

			// The key compare is case-sensitive, so "@Id" and "@id" are both accepted even though
			// SQL Server treats them as one name.
			if (parametersMap.ContainsKey(parameter.ParameterName))
			{
				// The message formats the parameter itself; SqlParameter.ToString gives its
				// ParameterName.
				throw new ArgumentException(string.Format("SqlParameter with name {0} has already been added.", parameter), "parameter");
			}

			parametersMap.Add(parameter.ParameterName, parameter);

			return this;
		}

		/// <summary>
		/// Creates and initializes a new <see cref="SqlParameter"/> based on provided parameters, then adds it to the
		/// <see cref="IFluentSqlClientCommand"/> parameters collection.
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value of the parameter.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientCommand"/> class.</returns>
		/// <exception cref="ArgumentException">
		/// In case Name of parameter is null or whitespaces or parameter with same name has been
		/// already added.
		/// </exception>
		public IFluentSqlClientCommand WithParameter(string name, object value)
		{
			// A null value is replaced with DBNull, so it is sent as a database null.
			return WithParameter(new SqlParameter(name, value ?? DBNull.Value));
		}

		/// <summary>
		/// DataTable-valued parameter which could be passed to Stored procedure.
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value of the parameter.</param>
		/// <param name="typeName">Name of the type in database.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientCommand"/> class.</returns>
		/// <exception cref="ArgumentException">
		/// In case Name of parameter is null or whitespaces or parameter with same name has been
		/// already added.
		/// </exception>
		public IFluentSqlClientCommand WithParameter(string name, DataTable value, string typeName)
		{
			// Structured with TypeName sends the DataTable as a table-valued parameter; TypeName
			// has to name a user-defined table type in the database.
			return WithParameter(new SqlParameter(name, value)
			{
				SqlDbType = SqlDbType.Structured,
				TypeName = typeName
			});
		}

		/// <summary>
		/// Adds collection of parameters.
		/// </summary>
		/// <param name="collection">Collection of parameters.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientCommand"/> class.</returns>
		/// <exception cref="ArgumentNullException">In case parameter is null or some of the parameters inside are null.</exception>
		/// <exception cref="ArgumentException">
		/// In case Name of parameter is null or whitespaces or parameter with same name has been
		/// already added.
		/// </exception>
		public IFluentSqlClientCommand WithParameterRange(IEnumerable<SqlParameter> collection)
		{
			// A null collection throws NullReferenceException; items added before a failing item
			// stay in the map.
			foreach (var parameter in collection)
			{
				WithParameter(parameter);
			}
			return this;
		}

		/// <summary>
		/// Executes a Transact-SQL statement against the connection and returns the number of rows affected.
		/// </summary>
		/// <returns>The number of rows affected.</returns>
		public int ExecuteNonQuery()
		{
			return sqlClient.ExecuteNonQuery(this);
		}

		/// <summary>
		/// Executes the query returns the first column of the first row in the result set returned by the query.
		/// Additional columns or rows are ignored.
		/// </summary>
		/// <returns>The first column of the first row in the result set or null.</returns>
		public object ExecuteScalar()
		{
			return sqlClient.ExecuteScalar(this);
		}

		/// <summary>
		/// Executes the query returns the first column of the first row in the result set returned by the query.
		/// Additional columns or rows are ignored. Casts executed result to <typeparamref name="T"/>.
		/// </summary>
		/// <returns>The first column of the first row in the result set casted to <typeparamref name="T"/> or null if result set does not contain any rows.</returns>
		public T ExecuteScalar<T>()
		{
			return sqlClient.ExecuteScalar<T>(this);
		}

		/// <summary>
		/// Executes the query returns a <see cref="IDataReader"/> object.
		/// </summary>
		/// <returns>An instance of <see cref="IDataReader"/> class.</returns>
		public IDataReader ExecuteReader()
		{
			return sqlClient.ExecuteReader(this);
		}

		/// <summary>
		/// Executes the query and returns array of converted objects of <typeparamref name="T"/> from <see cref="IDataReader"/> using provided converter function.
		/// </summary>
		/// <typeparam name="T">Type of returned object.</typeparam>
		/// <param name="convert">The converter function.</param>
		/// <returns>Array of converted object of type <typeparamref name="T"/>.</returns>
		/// <exception cref="ArgumentNullException">In case convert is null.</exception>
		public T[] ExecuteReader<T>(Func<IDataReader, T> convert)
		{
			if (convert == null)
			{
				throw new ArgumentNullException("convert");
			}
			// Only convert is checked here; how the reader is walked, and when it is closed, is up
			// to ISqlClient.
			return sqlClient.ExecuteReader<T>(this, convert);
		}
	}
}
