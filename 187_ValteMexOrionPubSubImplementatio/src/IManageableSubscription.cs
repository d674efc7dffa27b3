/*
 * Adds lifecycle control to a subscription: initialization, unsubscribing and disposal.
 */
using System;

namespace ValteMex.Orion.PubSub.Implementation
{
	public interface IManageableSubscription : ISubscription, IDisposable
	{
		void Initialize();
		void Unsubscribe();
	}
}
