/*
 * Wraps a non-null IPAddress as an endpoint address tagged "IPAddress" for the base class, and
 * defines a parameterless credential exception.
 */
namespace ValteMex.Common.Security
{
    using System;
    using System.Net;

    public class CredentialNotFoundException : Exception
    {
        public CredentialNotFoundException()
        {
        }
    }

    public class EndpointIPAddress : EndpointAddressBase
    {
        public IPAddress IPAddress { get; private set; }

        /// <summary>
        /// The null check lets ToString and GetHashCode delegate to the address without guarding.
        /// </summary>
        public EndpointIPAddress(IPAddress ipAddress) : base("IPAddress")
        {
            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress");
            }

            IPAddress = ipAddress;
        }

        public override string ToString()
        {
            return IPAddress.ToString();
        }

        public override int GetHashCode()
        {
            return IPAddress.GetHashCode();
        }
    }
}
