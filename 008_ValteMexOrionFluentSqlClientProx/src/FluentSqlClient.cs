namespace ValteMex.Orion.FluentSqlClientProxy
{
	using System;
	using System.Data;

	/// <summary>
	/// Holds exactly one ISqlClient for its whole life, so every command, bulk copy and Commit it
	/// hands out shares the same client and its transaction.
	/// </summary>
	internal class FluentSqlClient : IFluentSqlClient, IDisposable
	{
		private readonly ISqlClient sqlClient;

		public FluentSqlClient(Func<ISqlClient> sqlClientFactoryMethod)
		{
			// The client is created once here rather than per call; this is what keeps all work
			// inside one action on one connection.
			sqlClient = sqlClientFactoryMethod.Invoke();
		}

		/// <summary>
		/// Creates and initializes a new instance of the <see cref="IFluentSqlClientCommand"/>
		/// class implemented by <see cref="FluentSqlClientCommand"/> that uses provided text as
		/// the command's text.
		/// </summary>
		/// <param name="commandText">The text to be used as the command's text.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientCommand"/> class.</returns>
		public IFluentSqlClientCommand PrepareTextCommand(string commandText)
		{
			if (string.IsNullOrWhiteSpace(commandText))
			{
				throw new ArgumentException("Parameter can't be null or whitespaces.", "commandText");
			}

			// Commands get this shared client, so they run inside whatever transaction the client
			// holds until Commit is called.
			return new FluentSqlClientCommand(sqlClient, commandText, CommandType.Text);
		}

		/// <summary>
		/// Creates and initializes a new instance of the <see cref="IFluentSqlClientCommand"/>
		/// class implemented by <see cref="FluentSqlClientCommand"/> that uses provided stored
		/// procedure name as the command's text.
		/// </summary>
		/// <param name="storedProcedureName">The name of stored procedure to be used as the command's text.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientCommand"/> class.</returns>
		public IFluentSqlClientCommand PrepareStoredProcedureCommand(string storedProcedureName)
		{
			if (string.IsNullOrWhiteSpace(storedProcedureName))
			{
				throw new ArgumentException("Parameter can't be null or whitespaces.", "storedProcedureName");
			}

			return new FluentSqlClientCommand(sqlClient, storedProcedureName, CommandType.StoredProcedure);
		}

		/// <summary>
		/// Creates and initializes a new instance of the <see cref="IFluentSqlClientBulkCopy"/>
		/// class implemented by <see cref="FluentSqlClientBulkCopy"/> for given destination table.
		/// </summary>
		/// <param name="destinationTableName">Name of destination table inside database.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientBulkCopy"/> class.</returns>
		public IFluentSqlClientBulkCopy PrepareBulkCopy(string destinationTableName)
		{
			if (string.IsNullOrWhiteSpace(destinationTableName))
			{
				throw new ArgumentException("Parameter can't be null or whitespaces.", "destinationTableName");
			}

			return new FluentSqlClientBulkCopy(sqlClient, destinationTableName);
		}

		/// <summary>
		/// Commit.
		/// </summary>
		public void Commit()
		{
			sqlClient.Commit();
		}

		/// <summary>
		/// Orders the object to relinquish its resources.
		/// </summary>
		public void Dispose()
		{
			// Disposing the client without calling Commit first leaves the outcome of the
			// transaction to ISqlClient.
			sqlClient.Dispose();
		}
	}
}
