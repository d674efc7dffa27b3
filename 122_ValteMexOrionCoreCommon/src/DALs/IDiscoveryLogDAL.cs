/*
 * Writes one DiscoveryLog entry or a list of DiscoveryLogItem records.
 */
using ValteMex.Orion.Core.Models.Discovery;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IDiscoveryLogDAL
{
	void WriteDiscoveryLog(DiscoveryLog discoveryLogEntry);

	void WriteDiscoveryLogItems(List<DiscoveryLogItem> discoveryLogItems);
}
