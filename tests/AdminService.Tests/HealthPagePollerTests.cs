using System;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Orion.HealthPage.WebApi.DataAccess;
using ValteMex.Orion.HealthPage.WebApi.Hubs;
using ValteMex.Orion.HealthPage.WebApi.Models;
using ValteMex.Orion.HealthPage.WebApi.Services;
using Xunit;

namespace AdminService.Tests
{
    public class HealthPagePollerTests
    {
        private class UnreachableDatabase : IOrionServersRepository
        {
            public int Reads;

            public OrionServer GetServerById(int id) => throw new InvalidOperationException("The database is unreachable.");

            public IEnumerable<OrionServer> GetAllServers()
            {
                Interlocked.Increment(ref Reads);
                throw new InvalidOperationException("The database is unreachable.");
            }
        }

        [Fact]
        public void TestListPollerPollsAgainAfterTheServerListCouldNotBeRead()
        {
            var database = new UnreachableDatabase();
            // A full poll every 50 ms.
            var poller = new TestListPoller(new ActiveDiagnosticsProxyFactory(), database, 10, 50, 1000, 1000);

            poller.Start();
            bool polledAgain = SpinWait.SpinUntil(() => Volatile.Read(ref database.Reads) >= 2, 5000);
            poller.Stop();

            Assert.True(polledAgain);
        }
    }
}
