/*
 * Maps a subscription id to one endpoint address per subscription type, or lists all of its
 * addresses.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.PubSub.Implementation
{
	public interface IEndpointAddressGenerator
	{
		string GetEndpointAddress(SubscriptionId subscriptionId, Type subscriptionType);

		List<string> GetEndpointAddresses(SubscriptionId subscriptionId);
	}
}
