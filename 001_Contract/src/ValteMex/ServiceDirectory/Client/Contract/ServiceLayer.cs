/*
 * Registration input: a settable, unvalidated pair of endpoint properties and connection
 * descriptor, plus the descriptor contract that exposes only its connection type.
 */
using System.Collections.Generic;

namespace ValteMex.ServiceDirectory.Client.Contract
{
    public class ServiceEndpointDescriptor
    {
        public IReadOnlyDictionary<string, object> ServiceEndpointProperties { get; set; }

        public IConnectionDescriptor ConnectionDescriptor { get; set; }
    }

    public interface IConnectionDescriptor 
    {
        string ConnectionType { get; }
    }
}
