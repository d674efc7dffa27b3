// Stand-in for WSE 3.0 (Microsoft.Web.Services3) WebServicesClientProtocol: a plain SOAP client over
// System.Web.Services; policy and credential are kept but no WS-Security is applied.
using System;
using System.Web.Services.Protocols;
using Microsoft.Web.Services3.Addressing;
using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3.Security.Tokens;

namespace Microsoft.Web.Services3
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        private Policy policy;
        private SecurityToken serviceCredential;

        public void SetPolicy(Policy policy) { this.policy = policy; }

        public void SetPolicy(string policyName) { this.policy = new Policy(new PolicyAssertion[0]); }

        public void SetServiceCredential(SecurityToken token) { this.serviceCredential = token; }

        public EndpointReference Destination { get { return new EndpointReference(new Uri(Url)); } }
    }

    public class ResponseProcessingException : Exception
    {
        public ResponseProcessingException(string message) : base(message) { }

        public System.Xml.XmlDocument Response { get; set; }
    }
}

namespace Microsoft.Web.Services3.Addressing
{
    public class EndpointReference
    {
        public EndpointReference(Uri address) { TransportAddress = address; }

        public Uri TransportAddress { get; set; }
    }
}

namespace Microsoft.Web.Services3.Messaging
{
    // The licensing client imports this namespace but calls none of its types.
    internal static class NamespaceDoc
    {
    }
}
