using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using ValteMex.Orion.LogMgmt.Common.Storage;
using Xunit;

namespace LogMgmt.Tests
{
    public class LogStorageTests
    {
        // Hands out one connection that is never opened, so every query on it fails when it runs.
        private sealed class ClosedConnectionFactory : ISqlConnectionFactory
        {
            public readonly SqlConnection Connection = new SqlConnection(new UnreachableSqlServer().ConnectionString);
            public bool Disposed;

            public ClosedConnectionFactory() { Connection.Disposed += (sender, e) => Disposed = true; }
            public SqlConnection CreateConnection() => Connection;
        }

        [Fact]
        public async Task LogStorageController_ReaderAsyncThatFailsDisposesItsConnection()
        {
            var factory = new ClosedConnectionFactory();

            await Assert.ThrowsAsync<InvalidOperationException>(() => new LogStorageController(factory).ExecuteReaderAsync(new SqlCommand("SELECT 1")));
            Assert.True(factory.Disposed);
        }

        [Fact]
        public void LogStorageController_ReaderThatFailsDisposesItsConnection()
        {
            var factory = new ClosedConnectionFactory();

            Assert.Throws<InvalidOperationException>(() => new LogStorageController(factory).ExecuteReader(new SqlCommand("SELECT 1")));
            Assert.True(factory.Disposed);
        }
    }
}
