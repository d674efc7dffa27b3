/*
 * Describes a net.tcp endpoint by host, port, path, security settings and engine id, with value
 * equality, so two separately built descriptors for the same endpoint compare and hash alike.
 * PortSharing defaults to true.
 */
using System;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public class NetTcpEndpointDescriptor : WcfEndpointDescriptorBase<NetTcpEndpointDescriptor>
    {
        public override string ConnectionType => "net.tcp";
        public string Hostname { get; set; }
        public int Port { get; set; }
        public bool PortSharing { get; set; } = true;
        public bool DynamicPort { get; set; }
        public int EngineIdentity { get; set; }

        /// <summary>
        /// The runtime types must match exactly, so an instance of a subclass never equals a plain
        /// NetTcpEndpointDescriptor even when all fields match.
        /// </summary>
        public override bool Equals(IEndpointDescriptor other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals(other as NetTcpEndpointDescriptor);
        }

        /// <summary>
        /// Host and path are compared ordinally, so "Host" and "host" differ. PortSharing,
        /// DynamicPort and the decorator delegates are not part of equality.
        /// </summary>
        private bool Equals(NetTcpEndpointDescriptor other)
        {
            return other != null && ConnectionType == other.ConnectionType &&
                   StringComparer.Ordinal.Equals(Hostname, other.Hostname) && Port == other.Port && 
                   StringComparer.Ordinal.Equals(EndpointPath, other.EndpointPath) && StringComparer.Ordinal.Equals(EngineIdentity, other.EngineIdentity) && 
                   TransportSecurity == other.TransportSecurity && ClientAuthenticationMode == other.ClientAuthenticationMode &&
                   ClientCredentialType == other.ClientCredentialType;
        }

        /// <summary>
        /// Folds the same fields that equality uses with multiply-by-397 and XOR, so equal
        /// descriptors hash equal. Overflow wraps inside the unchecked block, and a null string
        /// contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = ConnectionType != null ? ConnectionType.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (Hostname != null ? Hostname.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Port;
                // ReSharper disable once AssignNullToNotNullAttribute
                hashCode = (hashCode * 397) ^ (EndpointPath != null ? EndpointPath.GetHashCode() : 0);
                // ReSharper disable once AssignNullToNotNullAttribute
                hashCode = (hashCode * 397) ^ EngineIdentity.GetHashCode();
                hashCode = (hashCode * 397) ^ (int) TransportSecurity;
                hashCode = (hashCode * 397) ^ (int) ClientAuthenticationMode;
                hashCode = (hashCode * 397) ^ (int) ClientCredentialType;
                return hashCode;
            }
        }
    }
}
