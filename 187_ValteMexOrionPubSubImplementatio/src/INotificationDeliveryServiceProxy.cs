/*
 * Disposable proxy that starts or stops delivering indications to an address.
 */
using System;

namespace ValteMex.Orion.PubSub.Implementation
{
	public interface INotificationDeliveryServiceProxy : IDisposable
	{
		void ReceiveIndications(string address);
		void Disconnect(string address);
	}
}
