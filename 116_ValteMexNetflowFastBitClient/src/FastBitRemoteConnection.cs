/*
 * Manages a WCF channel to the FastBit server service over net.tcp or net.pipe. The address comes
 * from the constructor, or from client configuration when the argument is blank. Open builds the
 * binding from the address scheme and configures certificate credentials and serializer limits. It
 * then creates the channel and wraps it in the ServerService wrapper that client classes capture
 * in their constructors. Close closes the factory, disposes the wrapper and clears it, so a later
 * Open builds a new channel. ServerService is null before Open and after Close.
 */
using System;
using System.Data;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;

using ValteMex.Logging;
using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client
{
    public class FastBitRemoteConnection : IFastBitConnection, IDisposable
    {
        /// <summary>
        /// Becomes Open only when Open creates a new channel; Close always resets it to Closed.
        /// </summary>
        private ConnectionState state;
        private string fastbitServerAddress;
        private ChannelFactory<INTAFastBitServerService> channelFactory;
        private FastBitServerServiceWrapper fastBitServerServiceWrapper;
        private static readonly Log log = new Log();
        /// <summary>
        /// Static, so channel creation is serialized across all instances of this class.
        /// </summary>
        private static object openLock = new object();

        /// <summary>
        /// Uses the configured server address.
        /// </summary>
        public FastBitRemoteConnection():this(String.Empty)
        {
        }

        /// <summary>
        /// A null or whitespace argument falls back to the configured address. If that is blank
        /// too, the constructor throws.
        /// </summary>
        public FastBitRemoteConnection(string fastbitServerAddress)
        {
            this.fastbitServerAddress = String.IsNullOrWhiteSpace(fastbitServerAddress) ? 
               FastBitClientConfig.Instance.ServerAddress
               : fastbitServerAddress;

            this.state = ConnectionState.Closed;

            if (String.IsNullOrWhiteSpace(this.fastbitServerAddress))
            {
                throw new ArgumentNullException("ServerAddress has to be provided.");
            }
        }

        public ConnectionState State
        {
            get { return this.state; }
        }


        public void Open()
        {
            Open(true);
        }

        /// <summary>
        /// Throws if the connection is already open; otherwise it creates the channel unless a
        /// wrapper already exists.
        /// </summary>
        public void Open(bool withUpdates)
        {
            if (this.state == ConnectionState.Open)
                throw new InvalidOperationException("Connection is already in open state");

            log.Verbose("Opening remote FastBit connection.");
            
            // The outer check avoids taking the lock when a wrapper exists. The inner check stops
            // a second thread from building another channel after waiting on the lock.
            if (fastBitServerServiceWrapper == null)
            {
                lock (openLock)
                {
                    if (fastBitServerServiceWrapper == null)
                    {

                        log.Verbose("Creating server channel...");

                        Binding binding = GetBinding(fastbitServerAddress);

                        // The endpoint expects the service to present the DNS identity
                        // "localhost".
                        channelFactory = new ChannelFactory<INTAFastBitServerService>(
                                                                                        binding,
                                                                                        new EndpointAddress(new Uri(fastbitServerAddress),
                                                                                        EndpointIdentity.CreateDnsIdentity("localhost"))
                                                                                      );
                        // The client authenticates with this certificate, matching the certificate
                        // client credential type of the net.tcp binding.
                        channelFactory.Credentials.ClientCertificate.Certificate = FastBitContractUtils.GetCertificate();

                        X509ChainPolicy policy = new X509ChainPolicy();
                        // Chain validation accepts service certificates whose validity period has
                        // passed or that chain to an unknown certificate authority.
                        policy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid | X509VerificationFlags.AllowUnknownCertificateAuthority;
                        channelFactory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator =
                            X509CertificateValidator.CreateChainTrustValidator(true, policy);

                        // Custom mode makes WCF use the chain validator set above instead of its
                        // default validation.
                        channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
                            X509CertificateValidationMode.Custom;

                        // Lifts the object-graph item limit on every operation so that large
                        // replies can be deserialized.
                        foreach (var op in channelFactory.Endpoint.Contract.Operations)
                        {
                            var dataContractBehavior =
                                op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                            if (dataContractBehavior != null)
                            {
                                dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                            }
                        }

                        channelFactory.Open();

                        var newServerServiceImpl = channelFactory.CreateChannel();
                        ((IContextChannel)newServerServiceImpl).OperationTimeout = TimeSpan.FromMinutes(60);

                        this.state = ConnectionState.Open;
                        fastBitServerServiceWrapper = new FastBitServerServiceWrapper(newServerServiceImpl); 
                    }
                }
            }
            if(fastbitServerAddress == null)
                throw new InvalidOperationException("Cannot connection to server");

            log.Verbose("FastBit remote connection opened.");
        }

        /// <summary>
        /// Chooses the binding from the address prefix, compared without regard to case. Both
        /// bindings stream responses and set the size and reader quotas to their maximum values.
        /// Both use one-hour open, close, send and receive timeouts.
        /// </summary>
        private Binding GetBinding(String serverAddress)
        {
            log.Verbose("Getting binding for address: " + serverAddress);

            if (serverAddress.StartsWith("net.tcp", StringComparison.OrdinalIgnoreCase))
            {
                log.Verbose("Creating NET.TCP binding");

                // Transport security with client certificates over TCP.
                var tcpBinding = new NetTcpBinding()
                {
                    Security =
                    {
                        Mode = SecurityMode.Transport,
                        Transport = { ClientCredentialType = TcpClientCredentialType.Certificate }
                    },
                    TransferMode = TransferMode.StreamedResponse,
                    MaxBufferSize = int.MaxValue,
                    MaxReceivedMessageSize = 2147483647L,
                    ReceiveTimeout = TimeSpan.FromHours(1),
                    OpenTimeout = TimeSpan.FromHours(1),
                    CloseTimeout = TimeSpan.FromHours(1),
                    SendTimeout = TimeSpan.FromHours(1),
                    ReaderQuotas =
                    {
                        MaxDepth = int.MaxValue,
                        MaxStringContentLength = int.MaxValue,
                        MaxArrayLength = int.MaxValue,
                        MaxBytesPerRead = int.MaxValue,
                        MaxNameTableCharCount = int.MaxValue
                    }
                };

                return tcpBinding;
            }
            else if (serverAddress.StartsWith("net.pipe", StringComparison.OrdinalIgnoreCase))
            {
                // The named-pipe binding runs without security.
                log.Verbose("Creating NET.PIPE binding");

                var tcpBinding = new NetNamedPipeBinding()
                {
                    Security =
                    {
                        Mode = NetNamedPipeSecurityMode.None
                    },
                    TransferMode = TransferMode.StreamedResponse,
                    MaxBufferSize = int.MaxValue,
                    MaxReceivedMessageSize = 2147483647L,
                    ReceiveTimeout = TimeSpan.FromHours(1),
                    OpenTimeout = TimeSpan.FromHours(1),
                    CloseTimeout = TimeSpan.FromHours(1),
                    SendTimeout = TimeSpan.FromHours(1),
                    ReaderQuotas =
                    {
                        MaxDepth = int.MaxValue,
                        MaxStringContentLength = int.MaxValue,
                        MaxArrayLength = int.MaxValue,
                        MaxBytesPerRead = int.MaxValue,
                        MaxNameTableCharCount = int.MaxValue
                    }
                };

                return tcpBinding;
            }

            // Any other scheme is rejected.
            throw new ArgumentOutOfRangeException("serverAddress", "Only net.tcp or net.pipe addresses are allowed");
        }

        /// <summary>
        /// Marks the connection closed first, so State reads Closed even if teardown fails. Errors
        /// while closing are logged and not rethrown.
        /// </summary>
        public void Close()
        {
            log.Verbose("Closing remote FastBit connection.");

            this.state = ConnectionState.Closed;
            try
            {
                // Only an opened factory is closed; other factory states are left as they are.
                if (channelFactory.State == CommunicationState.Opened)
                {
                    channelFactory.Close();
                }

                fastBitServerServiceWrapper.Dispose();

                // Clearing the wrapper makes the next Open create a new channel.
                this.fastBitServerServiceWrapper = null;
                
            }
            catch (Exception ex)
            {
                log.Error("Error while closing channel factory: " + ex.Message);
            }

            log.Verbose("FastBit remote connection closed.");
        }

        /// <summary>
        /// Same as Close.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The wrapper captured by FastBitConnectionClient; null until Open succeeds and again
        /// after Close.
        /// </summary>
        public FastBitServerServiceWrapper ServerService
        {
            get { return fastBitServerServiceWrapper; }
        }
    }
}
