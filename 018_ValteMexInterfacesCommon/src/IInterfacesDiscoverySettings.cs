/*
 * Holds one settable TimeSpan for how long EtherStats mapping cache entries last.
 */
using System;

namespace ValteMex.Interfaces.Common
{
	public interface IInterfacesDiscoverySettings
	{
		TimeSpan EtherStatsMappingCacheDuration { get; set; }
	}
}
