namespace ValteMex.Orion.FluentSqlClientProxy
{
	using System;
	using Microsoft.Practices.TransientFaultHandling;
	using ValteMex.ApiProxyFactory;

	/// <summary>
	/// Keeps two separate lazy proxies: one for single commands and one for transactions, so that a
	/// transaction gets its own wrapper.
	/// </summary>
	internal class FluentSqlClientProxy : IFluentSqlClientProxy
    {
		/// <summary>
		/// Static, so every instance in the process shares these factories; the pools do not cache,
		/// so no clients are shared between them.
		/// </summary>
		private static readonly ApiProxyFactory<Func<ISqlClient>> ApiProxyFactoryNoTransaction =
			new ApiProxyFactory<Func<ISqlClient>>(new NoncachingPool<ISqlClient>("SqlClient without transaction support"));

		private static readonly ApiProxyFactory<Func<ISqlClientWrapper>> ApiProxyFactoryTransaction =
			new ApiProxyFactory<Func<ISqlClientWrapper>>(new NoncachingPool<ISqlClientWrapper>("SqlClient with transaction support"));

	    private readonly Lazy<IApiProxy<ISqlClient>> sqlClientProxyLazy;
	    private readonly Lazy<IApiProxy<ISqlClientWrapper>> sqlClientWrapperProxyLazy;

        public FluentSqlClientProxy(
            RetryStrategy retryStrategy,
			Func<ISqlClient> sqlClientFactoryMethod,
			Func<ISqlClientWrapper> sqlClientWrapperFactoryMethod)
        {
			// Lazy, so a proxy and its client are made only when first used, and Dispose releases
			// only the ones that were actually created.
			sqlClientProxyLazy = new Lazy<IApiProxy<ISqlClient>>(() => ApiProxyFactoryNoTransaction.Create<ISqlClient>(sqlClientFactoryMethod, retryStrategy));
			sqlClientWrapperProxyLazy = new Lazy<IApiProxy<ISqlClientWrapper>>(() => ApiProxyFactoryTransaction.Create<ISqlClientWrapper>(sqlClientWrapperFactoryMethod, retryStrategy));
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

            // Every command from this proxy uses the same Api object, so they all go through the
            // same retrying channel.
            return new FluentSqlClientCommand(sqlClientProxyLazy.Value.Api, commandText, System.Data.CommandType.Text);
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

            return new FluentSqlClientCommand(sqlClientProxyLazy.Value.Api, storedProcedureName, System.Data.CommandType.StoredProcedure);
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

            return new FluentSqlClientBulkCopy(sqlClientProxyLazy.Value.Api, destinationTableName);
		}

		public IFluentSqlClientTransaction PrepareTransaction()
		{
			// Transactions use the wrapper proxy, which never shares a client with the
			// non-transaction commands above.
			return new FluentSqlClientTransaction(sqlClientWrapperProxyLazy.Value.Api);
		}

		/// <summary>
		/// Orders the object to relinquish its resources.
		/// </summary>
		public void Dispose()
		{
			// The IsValueCreated check stops Dispose from creating a proxy only to dispose it
			// straight away.
			if (sqlClientProxyLazy.IsValueCreated)
			{
				sqlClientProxyLazy.Value.Dispose();
			}

			if (sqlClientWrapperProxyLazy.IsValueCreated)
			{
				sqlClientWrapperProxyLazy.Value.Dispose();
			}
		}
    }
}
