/*
 * Pairs an endpoint id with a server URL as a data-contract value that compares by content and
 * that callers cannot change after construction. Both fields decide equality and the hash, so
 * instances work as dictionary keys or set members, and the operators agree with Equals.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.AgentManagement.Messaging.Contract
{

    /// <summary>
    /// Simple data class for holding of a connection information.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = Namespaces.Default, Name = "ServerConnectionInfo")]
    public class ServerConnectionInfo : IEquatable<ServerConnectionInfo>
    {

        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="endpointId">Initial endpoint ID.</param>
        /// <param name="serverUri">Initial server URI.</param>
        public ServerConnectionInfo(string endpointId, Uri serverUri) : this(endpointId, serverUri.AbsoluteUri)
        {
            EndpointId = endpointId;
        }

        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="endpointId">Initial endpoint ID.</param>
        /// <param name="serverUrl">Initial URL.</param>
        public ServerConnectionInfo(string endpointId, string serverUrl)
        {
            EndpointId = endpointId;
            // A Uri argument arrives here as its AbsoluteUri, so a bare host gets a trailing slash
            // and compares unequal to the same URL passed as a string without one.
            ServerUrl = serverUrl;
        }

        /// <summary>
        /// Gets the endpoint ID.
        /// </summary>
        [DataMember(Name = "EndpointId")]
        public string EndpointId { get; private set; }

        /// <summary>
        /// Gets the server URL.
        /// </summary>
        [DataMember(Name = "ServerUrl")]
        public string ServerUrl { get; private set; }

        #region Equals & GetHashCode
        public bool Equals(ServerConnectionInfo other)
        {
            if (ReferenceEquals(other, null))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Both strings are compared ordinally and case-sensitively; two nulls count as equal.
            return string.Equals(EndpointId, other.EndpointId) && string.Equals(ServerUrl, other.ServerUrl);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // The runtime types must match exactly, so a derived instance never equals a base
            // instance, even with the same values.
            if (obj.GetType() != this.GetType())
                return false;

            return Equals((ServerConnectionInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the two hashes as (h1 * 397) ^ h2, with wraparound allowed; a null
                // field contributes 0, so an instance with both fields null hashes to 0. Equal
                // instances always share a hash because both methods use the same fields.
                return ((EndpointId != null ? EndpointId.GetHashCode() : 0) * 397) ^ (ServerUrl != null ? ServerUrl.GetHashCode() : 0);
            }
        }

        public static bool operator ==(ServerConnectionInfo left, ServerConnectionInfo right)
        {
            // Static object.Equals handles nulls first (both null gives true, one null gives
            // false), then calls the override above.
            return Equals(left, right);
        }

        public static bool operator !=(ServerConnectionInfo left, ServerConnectionInfo right)
        {
            return !Equals(left, right);
        }

        #endregion

    }
}
