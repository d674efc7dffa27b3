using System.Net;

namespace ValteMex.Orion.Core.Common.Configuration
{
    /// <summary>
    /// Which SSL/TLS versions outgoing connections may use.
    /// </summary>
    public interface ISecurityProtocolsSettings
    {
        bool EnableSsl3 { get; }
        bool EnableTls10 { get; }
        bool EnableTls11 { get; }
        bool EnableTls12 { get; }
        SecurityProtocolType GetProtocols();
    }
}
