/*
 * Builds the NetTcp binding used on both sides of the job engine connection: JobSchedulerProxy
 * uses it for its client channel factory and NetTcpServiceHostFactory for the event service
 * endpoint, so both ends agree on transfer mode, size limits and certificate transport security.
 */
using System.Xml;

using System.ServiceModel;
using ValteMex.Orion.Channels;

namespace ValteMex.JobEngine.Client
{
    /// <summary>
    /// An infrastructure class for obtaining default bindings.
    /// </summary>
    public static class BindingHelper
    {
        /// <summary>
        /// Creates a binding instance.
        /// </summary>
        /// <param name="allowPortSharing">Toggle for port sharing.</param>
        public static NetTcpBinding JobEngineBinding(bool allowPortSharing = true)
        {
            // Replies are streamed while requests stay buffered; buffer, message and reader quotas
            // are raised to int.MaxValue, and the client must present a certificate over TLS with
            // protocols chosen by SslProtocolProvider.
            return new NetTcpBinding
            {
                TransferMode = TransferMode.StreamedResponse,
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                PortSharingEnabled = allowPortSharing,
                ReaderQuotas = new XmlDictionaryReaderQuotas
                {
                    MaxStringContentLength = int.MaxValue,
                    MaxArrayLength = int.MaxValue
                },
                Security =
                {
                    Mode = SecurityMode.Transport,
                    Transport =
                    {
                        SslProtocols = SslProtocolProvider.GetDefaultProtocols(),
                        ClientCredentialType = TcpClientCredentialType.Certificate
                    }
                }
            };
        }
    }
}
