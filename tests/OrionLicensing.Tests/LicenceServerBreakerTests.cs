using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using ValteMex.Orion.Feature.Client.Service;
using ValteMex.Orion.Licensing.Client;
using Tests.Shared;
using Xunit;

namespace OrionLicensing.Tests
{
    public class LicenceServerBreakerTests
    {
        /// <summary>
        /// A server on 127.0.0.1 that answers nothing: it closes its side of each connection at once
        /// and drains what the client sends, so the client reads an end of stream.
        /// </summary>
        private sealed class SilentServer : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly Thread _thread;
            private int _connections;

            public SilentServer()
            {
                _listener.Start();
                _thread = new Thread(Serve);
                _thread.Start();
            }

            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            public int Connections => Volatile.Read(ref _connections);

            private void Serve()
            {
                var buffer = new byte[4096];
                try
                {
                    while (true)
                    {
                        using (var socket = _listener.AcceptSocket())
                        {
                            Interlocked.Increment(ref _connections);
                            socket.Shutdown(SocketShutdown.Send);
                            socket.ReceiveTimeout = 10000;
                            while (socket.Receive(buffer) > 0) { }
                        }
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }

            public void Dispose()
            {
                _listener.Stop();
                _thread.Join();
            }
        }

        private static Exception CallOnItsOwnThread(CircuitBreaker<IFeatureProviderService> breaker)
        {
            // Mono's client leaves a completed transaction scope on the thread whose channel failed,
            // so each call gets a thread of its own and later tests don't inherit it.
            Exception error = null;
            var call = new Thread(() =>
            {
                try { breaker.Invoke(service => service.GetFeatures(OrionServerLicenseContext.FullLicenseContext)); }
                catch (Exception e) { error = e; }
            });
            call.Start();
            call.Join();
            return error;
        }

        [Fact]
        public void BreakerOpensOnTheFirstFailedCallAndThenFailsFast()
        {
            // The breaker that LicenseServer.Create(true) puts over the licence client's proxy, here
            // over the proxy ProxyConfiguration builds for an address on this machine (the licence
            // contract's own address comes only from the Orion database).
            OrionCertificate.Ensure();
            using (var server = new SilentServer())
            {
                var uri = new Uri($"net.tcp://127.0.0.1:{server.Port}/orion/licensing/featureserver");
                using (var breaker = new CircuitBreaker<IFeatureProviderService>(
                    ProxyConfiguration.CreateProxy<IFeatureProviderService>(uri),
                    service => service.GetFeatures(OrionServerLicenseContext.FullLicenseContext)))
                {
                    // Mono's net.tcp client reports the closed connection as a ProtocolException, a
                    // communication error: the proxy tries 1 + 3 times, then the breaker opens.
                    var first = Assert.IsType<CircuitBreakerException>(CallOnItsOwnThread(breaker));
                    Assert.IsAssignableFrom<CommunicationException>(first.InnerException);
                    Assert.Equal("The License Store is inaccessible. Restore connectivity to Main Poller.", first.Message);

                    // Opening starts one background health check, which fails on its own connection.
                    SpinWait.SpinUntil(() => server.Connections == 5, TimeSpan.FromSeconds(30));
                    Assert.Equal(5, server.Connections);

                    // The next call does not reach the server: it fails at once with the error that
                    // opened the breaker, and no feature comes back.
                    var second = Assert.IsType<CircuitBreakerException>(CallOnItsOwnThread(breaker));
                    Assert.Same(first.InnerException, second.InnerException);
                    Assert.Equal(5, server.Connections);
                }
            }
        }
    }
}
