/*
 * Contract for one discovery step: ShouldRun judges from the configuration whether it applies, and
 * DoDiscovery returns its finds as a list.
 */
using System.Collections.Generic;
using ValteMex.Interfaces.Common.Models.Discovery;

namespace ValteMex.Interfaces.Common.Discovery
{
	public interface ILiteDiscoveryStep
	{
		bool ShouldRun(LiteDiscoveryConfiguration discoveryConfiguration);
		List<DiscoveredInterface> DoDiscovery(LiteDiscoveryConfiguration discoveryConfiguration);
	}
}
