using System.Data.SqlClient;
using ValteMex.Data;
using ValteMex.Orion.Licensing.Client;
using Xunit;

namespace OrionCore.Tests
{
    /// <summary>
    /// Named by the SWConnectionStringProvider setting in App.config: a SQL Server address on this
    /// machine where nothing listens.
    /// </summary>
    public class UnreachableSqlServer : IConnectionStringProvider
    {
        public string ConnectionString { get; set; } = "Data Source=127.0.0.1,1;Initial Catalog=ValteMex;User ID=sa;Password=secret;Connect Timeout=1";
    }

    public class LicensingClientTests
    {
        [Fact]
        public void LicenseServerClientLooksUpThePrimaryServerFirst()
        {
            // The client finds the licence server's host in the Engines table before it builds its
            // channel; with no database here it stops there and hands out no client.
            Assert.Throws<SqlException>(() => new LicenseServerClientFactory().Create());
            Assert.Throws<SqlException>(() => LicenseServer.Create(true));
        }
    }
}
