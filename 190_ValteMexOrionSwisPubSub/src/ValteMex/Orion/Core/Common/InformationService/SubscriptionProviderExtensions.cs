/*
 * Turns information service subscriptions into Rx observables. Each subscription to a returned
 * observable opens its own service subscription, with a ReactiveNotificationSubscriber wrapping
 * the observer. Disposing that subscription calls Unsubscribe with the URI the service returned,
 * and any error there is only logged. The wrapper receives both single and bulk callbacks and
 * adapts each one to whichever kind of observer it was built with.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Interfaces;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public static class SubscriptionProviderExtensions
	{
		/// <summary>
		/// Exactly one of the two observer fields is set, depending on which constructor ran. Each
		/// callback tests one field and otherwise uses the other, so the one that was not set is
		/// never touched.
		/// </summary>
		private class ReactiveNotificationSubscriber : INotificationSubscriber, IBulkNotificationSubscriber
		{
			private readonly IObserver<Indication> observer;

			private readonly IObserver<List<Indication>> bulkObserver;

			public ReactiveNotificationSubscriber(IObserver<Indication> observer)
			{
				if (observer == null)
				{
					throw new ArgumentNullException("observer");
				}
				this.observer = observer;
			}

			public ReactiveNotificationSubscriber(IObserver<List<Indication>> bulkObserver)
			{
				if (bulkObserver == null)
				{
					throw new ArgumentNullException("bulkObserver");
				}
				this.bulkObserver = bulkObserver;
			}

			/// <summary>
			/// A single callback delivered to a bulk observer becomes a one-element list.
			/// </summary>
			public void OnIndication(string subscriptionId, string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
			{
				Indication indication = new Indication
				{
					IndicationType = indicationType,
					IndicationProperties = indicationProperties,
					SourceInstanceProperties = sourceInstanceProperties
				};
				if (observer != null)
				{
					observer.OnNext(indication);
				}
				else
				{
					bulkObserver.OnNext(new List<Indication> { indication });
				}
			}

			/// <summary>
			/// For a single-item observer, the batch is replayed one OnNext at a time in list
			/// order.
			/// </summary>
			public void OnIndication(string subscriptionId, List<Indication> indications)
			{
				if (bulkObserver != null)
				{
					bulkObserver.OnNext(indications);
				}
				else
				{
					indications.ForEach(delegate(Indication i)
					{
						observer.OnNext(i);
					});
				}
			}
		}

		private static readonly Log Log = new Log();

		[Obsolete("Use ISubscriptionManager and its method AsObservable")]
		public static IObservable<Indication> AsObservable(this IInformationServiceSubscriptionProvider subscriptionProvider, string susbcriptionQuery)
		{
			// Observable.Create is lazy, so no service subscription exists until someone
			// subscribes, and two subscribers produce two separate service subscriptions.
			return Observable.Create((IObserver<Indication> observer) =>
			{
				string subscriptionUri = subscriptionProvider.Subscribe(susbcriptionQuery, new ReactiveNotificationSubscriber(observer));
				// Returning this action makes disposing the Rx subscription unsubscribe the URI
				// captured above.
				return () => SafeUnsubscribe(subscriptionProvider, subscriptionUri);
			});
		}

		[Obsolete("Use ISubscriptionManager and its method AsBulkObservable")]
		public static IObservable<List<Indication>> AsBulkObservable(this IInformationServiceBulkSubscriptionProvider subscriptionProvider, string susbcriptionQuery)
		{
			return Observable.Create((IObserver<List<Indication>> observer) =>
			{
				// The bulk provider is passed where an IInformationServiceSubscriptionProvider is
				// expected, so both kinds of observable share one unsubscribe path.
				string subscriptionUri = subscriptionProvider.SubscribeBulk(susbcriptionQuery, new ReactiveNotificationSubscriber(observer));
				return () => SafeUnsubscribe(subscriptionProvider, subscriptionUri);
			});
		}

		/// <summary>
		/// Failures are logged as warnings with the URI and are not rethrown, so an unsubscribe
		/// error never escapes Dispose.
		/// </summary>
		private static void SafeUnsubscribe(IInformationServiceSubscriptionProvider subscriptionProvider, string subscriptionUri)
		{
			try
			{
				subscriptionProvider.Unsubscribe(subscriptionUri);
			}
			catch (Exception ex)
			{
				Log.Warn("An error occurred during unsubscribe subscription with URI '" + subscriptionUri + "'.", ex);
			}
		}
	}
}
