/*
 * Connection settings for HTTP clients: lease timeout, maximum idle time, per-server connection
 * limit and request timeout.
 */
using System;

namespace ValteMex.Orion.Core.Common.REST
{
	public interface IHttpClientConnectionSettings
	{
		TimeSpan ConnectionLeaseTimeout { get; }

		TimeSpan ConnectionMaxIdleTime { get; }

		int MaxConnectionsPerServer { get; }

		TimeSpan HttpTimeout { get; }
	}
}
