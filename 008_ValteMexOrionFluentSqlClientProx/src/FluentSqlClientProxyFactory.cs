/*
 * Creates FluentSqlClientProxy instances from a retry strategy and a connection factory. The
 * constructors fix how an ISqlClient is built from a connection factory, and all Create overloads
 * end in the three-argument one. It passes the proxy two factory lambdas: one yields a client
 * directly, the other a SqlClientWrapper around a second client factory. No client or connection
 * is made until the proxy invokes these lambdas.
 */
namespace ValteMex.Orion.FluentSqlClientProxy
{
	using System;
	using System.Data.SqlClient;
    using Microsoft.Practices.TransientFaultHandling;
    using ValteMex.Data.SQL;

	public class FluentSqlClientProxyFactory : IFluentSqlClientProxyFactory
    {
		private readonly Func<Func<SqlConnection>, ISqlClient> sqlClientWithoutTransactionSupportFactoryMethod;
		private readonly Func<Func<SqlConnection>, ISqlClient> sqlClientWithTransactionSupportFactoryMethod;
        private readonly RetryStrategy defaultRetryStrategy;

        public FluentSqlClientProxyFactory()
            : this(RetryStrategy.DefaultFixed)
        {
        }

        public FluentSqlClientProxyFactory(RetryStrategy defaultRetryStrategy)
        {
            this.defaultRetryStrategy = defaultRetryStrategy;
			sqlClientWithoutTransactionSupportFactoryMethod = connectionFactoryMethod => new SqlClient(connectionFactoryMethod, false);
			sqlClientWithTransactionSupportFactoryMethod = connectionFactoryMethod => new SqlClient(connectionFactoryMethod, true);
        }

		/// <summary>
		/// The one supplied factory serves both roles, so the transactional path gets the same kind
		/// of client, only wrapped in SqlClientWrapper.
		/// </summary>
		public FluentSqlClientProxyFactory(RetryStrategy defaultRetryStrategy, Func<Func<SqlConnection>, ISqlClient> sqlClientFactoryMethod)
		{
			this.defaultRetryStrategy = defaultRetryStrategy;
			sqlClientWithoutTransactionSupportFactoryMethod = sqlClientFactoryMethod;
			sqlClientWithTransactionSupportFactoryMethod = sqlClientFactoryMethod;
		}

		public IFluentSqlClientProxy Create()
        {
            return Create(defaultRetryStrategy);
        }

		public IFluentSqlClientProxy Create(RetryStrategy retryStrategy)
		{
			// DatabaseFunctions.CreateConnection runs each time the lambda is invoked, not once
			// here.
			return Create(retryStrategy, () => DatabaseFunctions.CreateConnection());
		}

		public IFluentSqlClientProxy Create(RetryStrategy retryStrategy, Func<SqlConnection> connectionFactoryMethod)
		{
			// A null default strategy passes the constructors unchecked and fails only here, when
			// Create is called.
			if (retryStrategy == null)
			{
				throw new ArgumentNullException("retryStrategy");
			}

			if (connectionFactoryMethod == null)
			{
				throw new ArgumentNullException("connectionFactoryMethod");
			}

			return new FluentSqlClientProxy(
				retryStrategy,
				() => sqlClientWithoutTransactionSupportFactoryMethod.Invoke(connectionFactoryMethod),
				() => new SqlClientWrapper(() => sqlClientWithTransactionSupportFactoryMethod.Invoke(connectionFactoryMethod)));
		}
	}
}
