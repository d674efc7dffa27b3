using System.Data.SqlClient;
using ValteMex.Data;
using ValteMex.Data.SQL;
using ValteMex.Orion.Licensing.Client;
using Xunit;

namespace OrionCore.Tests
{
    /// <summary>
    /// A SQL Server address on this machine where nothing listens.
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
            // channel; with no database here it stops there and hands out no client. The provider is
            // handed to DatabaseFunctions as a host does: under Mono this assembly's appSettings
            // sometimes read empty while other test classes run, so the setting was not reliable.
            DatabaseFunctions.Initialize(new UnreachableSqlServer());
            Assert.Throws<SqlException>(() => new LicenseServerClientFactory().Create());
            Assert.Throws<SqlException>(() => LicenseServer.Create(true));
        }
    }
}
