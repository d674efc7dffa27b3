using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Swis.Client.Swis;
using Xunit;

namespace Swis.Tests
{
    public class SwisClientTests
    {
        [Fact]
        public void QueryThroughPooledProxyReturnsEngineRows()
        {
            using (var host = new SwisHost())
            using (var factory = new SwisConnectionProxyFactory(host.Address, SwisHost.Binding(), null, 1, 2))
            using (SwisConnectionProxy swis = factory.CreateConnection())
            {
                DataTable table = swis.Query("SELECT ItemID, Name FROM Test.Item WHERE ItemID > @id ORDER BY ItemID",
                    new Dictionary<string, object> { { "id", 1 } });

                Assert.Equal(typeof(int), table.Columns["ItemID"].DataType);
                Assert.Equal(new[] { "2:Beta", "3:Gamma" }, table.Rows.Cast<DataRow>().Select(r => r["ItemID"] + ":" + r["Name"]));
                Assert.Equal("SYSTEM", host.LastUser);
            }
        }

        [Fact]
        public void ConnectionForUserRunsQueryAsThatUser()
        {
            using (var host = new SwisHost())
            using (var factory = new SwisConnectionProxyFactory(host.Address, SwisHost.Binding(), null, 1, 1))
            using (SwisConnectionProxy swis = factory.CreateConnection("alice"))
            {
                DataTable table = swis.Query("SELECT Name FROM Test.Item WHERE ItemID = 1");

                Assert.Equal("Alpha", table.Rows[0]["Name"]);
                Assert.Equal("alice", host.LastUser);
            }
        }

        [Fact]
        public void PooledConnectionReconnectsAfterServiceRestart()
        {
            int port = global::Shared.FreePort.OnLoopback();
            var first = new SwisHost(port);
            using (var factory = new SwisConnectionProxyFactory(first.Address, SwisHost.Binding(), null, 1, 1))
            using (SwisConnectionProxy swis = factory.CreateConnection())
            {
                swis.Query("SELECT Name FROM Test.Item");
                first.Dispose();

                using (new SwisHost(port))
                {
                    DataTable table = swis.Query("SELECT Name FROM Test.Item WHERE ItemID = 2");

                    Assert.Equal("Beta", table.Rows[0]["Name"]);
                }
            }
        }

        [Fact]
        public void ServiceFaultReachesCallerWithItsDetail()
        {
            using (var host = new SwisHost())
            using (var factory = new SwisConnectionProxyFactory(host.Address, SwisHost.Binding(), null, 1, 1))
            using (SwisConnectionProxy swis = factory.CreateConnection())
            {
                var fault = Assert.Throws<FaultException<InfoServiceFaultContract>>(() => swis.Query("SELECT Name FROM Test.Missing"));

                Assert.Contains("Test.Missing", fault.Detail.Message);
            }
        }

        [Fact]
        public void HighAvailabilityFactoryKeepsItsHostWhenTheNewHostsFactoryFails()
        {
            var hostnames = new Queue<string>(new[] { "main", "backup", "main" });
            using (var host = new SwisHost())
            using (var factory = new HighAvailabilityAwareSwisConnectionProxyFactory(hostnames.Dequeue, name => name == "main"
                ? new SwisConnectionProxyFactory(host.Address, SwisHost.Binding(), null, 1, 1)
                : throw new InvalidOperationException("no factory for " + name)))
            {
                using (var swis = (HighAvailabilityAwareSwisConnectionProxyFactory.SwisConnectionProxyWrapper)factory.CreateConnection())
                {
                    // As a call that finds main unreachable does: the next connection looks the host up again.
                    swis.Context.SetCheckForHostnameChangeOnException(new EndpointNotFoundException("main unreachable"));
                }
                Assert.Throws<InvalidOperationException>(() => factory.CreateConnection());

                using (SwisConnectionProxy swis = factory.CreateConnection())
                {
                    Assert.Equal("Alpha", swis.Query("SELECT Name FROM Test.Item WHERE ItemID = 1").Rows[0]["Name"]);
                }
            }
        }
    }
}
