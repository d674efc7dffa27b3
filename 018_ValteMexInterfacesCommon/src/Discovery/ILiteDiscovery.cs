/*
 * Contract for running discovery from one configuration and returning the discovered interfaces as
 * a lazy-capable sequence.
 */
using System.Collections.Generic;
using ValteMex.Interfaces.Common.Models.Discovery;

namespace ValteMex.Interfaces.Common.Discovery
{
	public interface ILiteDiscovery
	{
		IEnumerable<DiscoveredInterface> DoDiscovery(LiteDiscoveryConfiguration discoveryConfiguration);
	}
}
