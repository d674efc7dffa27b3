using System.Data.SqlClient;
using ValteMex.Data;
using ValteMex.Interfaces.Common;
using ValteMex.Topology.Common;
using Xunit;

namespace Topology.Tests
{
    /// <summary>
    /// Named by the SWConnectionStringProvider setting in App.config: a SQL Server address on this
    /// machine where nothing listens.
    /// </summary>
    public class UnreachableSqlServer : IConnectionStringProvider
    {
        public string ConnectionString { get; set; } = "Data Source=127.0.0.1,1;Initial Catalog=ValteMex;User ID=sa;Password=secret;Connect Timeout=1";
    }

    public class BusinessLayerProxyTests
    {
        [Fact]
        public void ProxyFactoriesLookUpThisEngineInTheOrionDatabaseBeforeTheServiceDirectory()
        {
            // Both factories read this machine's engine id from the Engines table before they ask the
            // service directory for the engine's endpoint; with no database here no proxy is created.
            Assert.Throws<SqlException>(() => InterfacesBusinessLayerProxyFactory.Instance.Create(1));
            Assert.Throws<SqlException>(() => TopologyBusinessLayerProxyFactory.Instance.Create(1));
        }
    }
}
