using System;

namespace ValteMex.Orion.PubSub.Implementation.Publisher
{
	/// <summary>
	/// A publisher the provider hands out: publishes notifications and releases its transport
	/// when disposed.
	/// </summary>
	public interface IPublisherService : IPublisherManager, IDisposable
	{
	}
}
