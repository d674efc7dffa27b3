using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.PubSub;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Subscriptions of the subscription manager as observables: each observer subscribes on
	/// subscribe and unsubscribes when its subscription is disposed.
	/// </summary>
	public static class SubscriptionManagerExtensions
	{
		private const string DefaultOwner = "Core";

		private static readonly Log Log = new Log();

		private sealed class ObserverSubscriber : ISubscriber
		{
			private readonly IObserver<Notification> observer;

			public ObserverSubscriber(IObserver<Notification> observer)
			{
				this.observer = observer;
			}

			public Task OnNotificationAsync(Notification notification)
			{
				observer.OnNext(notification);
				return Task.CompletedTask;
			}
		}

		public static IObservable<Notification> AsObservable(this ISubscriptionManager subscriptionManager, string owner, string uniqueName, string subscriptionQuery)
		{
			return Observable.Create((IObserver<Notification> observer) =>
			{
				var subscriptionId = new SubscriptionId(owner, uniqueName);
				subscriptionManager.Subscribe(subscriptionId, new ObserverSubscriber(observer), new SubscriberConfiguration { SubscriptionQuery = subscriptionQuery });
				return () => SafeUnsubscribe(subscriptionManager, subscriptionId);
			});
		}

		/// <summary>
		/// Each observer gets a subscription of its own; every notification comes as a one-element
		/// list.
		/// </summary>
		public static IObservable<IList<Notification>> AsBulkObservable(this ISubscriptionManager subscriptionManager, string subscriptionQuery)
		{
			return Observable.Defer(() => subscriptionManager.AsObservable(DefaultOwner, Guid.NewGuid().ToString("N"), subscriptionQuery))
				.Select(notification => (IList<Notification>)new[] { notification });
		}

		private static void SafeUnsubscribe(ISubscriptionManager subscriptionManager, SubscriptionId subscriptionId)
		{
			try
			{
				subscriptionManager.Unsubscribe(subscriptionId);
			}
			catch (Exception ex)
			{
				Log.Warn("An error occurred during unsubscribe of subscription '" + subscriptionId + "'.", ex);
			}
		}
	}
}
