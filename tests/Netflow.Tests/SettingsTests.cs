using System.Data.SqlClient;
using System.Transactions;
using Microsoft.Practices.TransientFaultHandling;
using ValteMex.ApiProxyFactory;
using ValteMex.Data;
using ValteMex.Netflow.Common;
using ValteMex.Orion.FluentSqlClientProxy;
using Xunit;

namespace Netflow.Tests
{
    /// <summary>
    /// Named by the SWConnectionStringProvider setting in App.config: a SQL Server address on this
    /// machine where nothing listens, so every query ends in SqlClient's own connection failure.
    /// </summary>
    public class UnreachableSqlServer : IConnectionStringProvider
    {
        public const string Value = "Data Source=127.0.0.1,1;Initial Catalog=NetPerfMon;User ID=sa;Password=secret;Connect Timeout=1";

        public string ConnectionString { get; set; } = Value;
    }

    public class SettingsTests
    {
        /// <summary> The DAL's own factory seam, given proxies that do not retry. </summary>
        private sealed class NoRetryFactory : IFluentSqlClientProxyFactory
        {
            private readonly FluentSqlClientProxyFactory factory = new FluentSqlClientProxyFactory();
            public IFluentSqlClientProxy Create() => factory.Create(RetryStrategy.NoRetry);
            public IFluentSqlClientProxy Create(RetryStrategy retryStrategy) => factory.Create(retryStrategy);
            public IFluentSqlClientProxy Create(RetryStrategy retryStrategy, System.Func<SqlConnection> connectionFactoryMethod) => factory.Create(retryStrategy, connectionFactoryMethod);
        }

        [Fact]
        public void GlobalSettings_RunTheirQueryOnTheConfiguredSqlServer_AndTheCacheReportsTheSettingItCouldNotLoad()
        {
            var dal = new GlobalSettingsDAL(new NoRetryFactory());

            using (NoAmbientTransaction())
            {
                var failure = Assert.Throws<ApiProxyException>(() => dal.GetSetting("DefaultSummaryTimePeriod"));
                Assert.IsType<SqlException>(failure.InnerException);

                // The cache logs the failed reload and stays empty, so the setting is not found.
                var cached = new GlobalSettingsDALCached(dal);
                Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => cached.DefaultSummaryTimePeriod);
            }
        }

        [Fact]
        public void GlobalStates_ReadTheirKeyOnEachAccessFromTheConfiguredSqlServer()
        {
            // No cache: each read opens a connection through DatabaseFunctions' provider (the setting above).
            using (NoAmbientTransaction())
            {
                Assert.Throws<SqlException>(() => new GlobalStatesDAL().IPGroupsModified);
            }
        }

        /// <summary>
        /// The test thread may still carry the completed transaction scope that Mono's WCF left on it in
        /// an earlier test (the proxy tests), which a connection's open refuses.
        /// </summary>
        private static TransactionScope NoAmbientTransaction() => new TransactionScope(TransactionScopeOption.Suppress);
    }
}
