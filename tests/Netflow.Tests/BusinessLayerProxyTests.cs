using System.Data.SqlClient;
using System.ServiceModel;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Contracts;
using Xunit;

namespace Netflow.Tests
{
    public class BusinessLayerProxyTests
    {
        [Fact]
        public void Proxy_OpensItsChannelFactoryForTheEndpointOnThisMachine_WithTheHostsCredentials()
        {
            // A port no one listens on (the admin service's tests open 17777 at the same time).
            int port = global::Shared.FreePort.OnLoopback();
            var proxy = new NTABusinessLayerProxy("127.0.0.1", port);
            try
            {
                Assert.Equal($"net.tcp://127.0.0.1:{port}/orion/nta/BusinessLayerService", proxy.Endpoint.Address.Uri.ToString());
                Assert.Equal(CommunicationState.Opened, proxy.ChannelFactory.State);
                Assert.Equal("127.0.0.1", proxy.ClientCredentials.UserName.UserName);
                Assert.Equal(MessageUtilities.GetPassword("127.0.0.1"), proxy.ClientCredentials.UserName.Password);

                // No business layer listens here: Mono's net.tcp transport lets the refused
                // connection through as it is, and the proxy passes it on.
                var failure = Assert.Throws<System.Net.Sockets.SocketException>(() => proxy.GetLicenseInfo());
                Assert.Equal(System.Net.Sockets.SocketError.ConnectionRefused, failure.SocketErrorCode);
            }
            finally
            {
                proxy.ChannelFactory.Abort();
            }
        }

        [Fact]
        public void Factory_LooksUpThePrimaryEngineInTheOrionDatabaseBeforeTheServiceDirectory()
        {
            // The engine ids come from the Engines table through DatabaseFunctions' provider (App.config):
            // no SQL Server answers here, so the factory stops before it asks the service directory.
            Assert.Throws<SqlException>(() => new BusinessLayerFactory().Create());
        }

        [Fact]
        public void NotificationWithoutMessage_GoesOverTheWireWithoutIt_AndReadsBackAsNull()
        {
            // The proxy's NetflowNotifications() carries these items; an item made without a message.
            var item = new NetflowNotificationItem { Type = NetflowNotificationType.Info };
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(NetflowNotificationItem));
            using (var stream = new System.IO.MemoryStream())
            {
                serializer.WriteObject(stream, item);
                stream.Position = 0;
                var back = (NetflowNotificationItem)serializer.ReadObject(stream);

                Assert.Equal(item.Code, back.Code);
                Assert.Equal(NetflowNotificationType.Info, back.Type);
                Assert.Null(back.Message);
            }
        }
    }
}
