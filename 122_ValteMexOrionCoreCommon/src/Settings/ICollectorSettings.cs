/*
 * Collector timing settings: a cap on the threshold poll interval, a cache refresh interval and a
 * logging interval.
 */
using System;

namespace ValteMex.Orion.Core.Common.Settings
{
	public interface ICollectorSettings
	{
		int MaxThresholdPollsInterval { get; }
		TimeSpan ThresholdSettingsCacheRefreshInterval { get; }
		TimeSpan FreeIcmpNodesLoggingInterval { get; }
	}
}
