/*
 * Wraps the core subscription-manager observable so that subscribing happens on a new thread. That
 * subscribing goes through the private AsObservableWithAsyncSubscription. The public methods then
 * share one underlying subscription among all observers with Publish and RefCount, and pass
 * observer exceptions to LogObserverException through HandleObserverExceptions.
 * AsObservableWithoutData and AsObservableWithPeriodicalRefresh keep only the fact that a
 * notification arrived. The periodic variant can also merge in timer ticks.
 */
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.LogMgmt.Common.Extensions;
using ValteMex.Orion.PubSub;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Notification = ValteMex.Orion.PubSub.Notification;

namespace ValteMex.Orion.LogMgmt.Common.PubSub
{
    /// <summary>
    /// Extension methods wrapping some SubscriptionManager operations to observables subscribed asynchronously in order to avoid locking during initialization process. 
    /// </summary>
    /// <remarks>
    /// Observable must be subscribed on separate thread to avoid possible deadlock. Manipulation with subscription/unsubscription locks
    /// internal caching mechanism of subscription manager.
    /// </remarks>
    public static class SubscriptionManagerExtensions
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// This owner value is passed with every subscription created here.
        /// </summary>
        private const string Owner = "LA";

        public static IObservable<EventArgs> AsObservableWithoutData(this ISubscriptionManager subscriptionManager, string subscriptionUniqueName, string subscriptionQuery)
        {
            return subscriptionManager
                .AsObservable(subscriptionUniqueName, subscriptionQuery)
                .Select(_ => EventArgs.Empty);
        }

        /// <summary>
        /// Publish and RefCount create the underlying subscription when the first observer
        /// subscribes and dispose it when the last one leaves. A later subscriber then starts a
        /// fresh one.
        /// </summary>
        public static IObservable<Notification> AsObservable(this ISubscriptionManager subscriptionManager, string subscriptionUniqueName, string subscriptionQuery)
        {
            return subscriptionManager
                .AsObservableWithAsyncSubscription(subscriptionUniqueName, subscriptionQuery)
                .Publish()
                .RefCount()
                .HandleObserverExceptions(LogObserverException);
        }

        /// <summary>
        /// A zero or negative interval disables the timer. With five minutes, the stream emits on
        /// every change and also every five minutes, and the first tick comes five minutes after
        /// the shared subscription connects.
        /// </summary>
        public static IObservable<EventArgs> AsObservableWithPeriodicalRefresh(this ISubscriptionManager subscriptionManager, string subscriptionUniqueName, string subscriptionQuery, TimeSpan periodicalRefreshInterval)
        {
            IObservable<EventArgs> observable = subscriptionManager
                .AsObservableWithAsyncSubscription(subscriptionUniqueName, subscriptionQuery)
                .Select(_ => EventArgs.Empty);

            if (periodicalRefreshInterval > TimeSpan.Zero)
            {
                // The timer sits before Publish, so all observers share one timer. It restarts
                // whenever the shared subscription reconnects after all observers have left.
                IObservable<EventArgs> intervals = Observable
                    .Interval(periodicalRefreshInterval)
                    .Select(_ => EventArgs.Empty);

                observable = Observable.Merge(observable, intervals);
            }

            return observable
                .Publish()
                .RefCount()
                .HandleObserverExceptions(LogObserverException);
        }

        private static void LogObserverException(Exception exception)
        {
            Log.Error("Unhandled subscriber exception", exception);
        }

        /// <summary>
        /// The fully qualified name selects the core overload that takes an owner, not this class's
        /// same-named methods. SubscribeOn also performs the unsubscribe on the new thread, so
        /// neither step runs on the caller's thread.
        /// </summary>
        private static IObservable<Notification> AsObservableWithAsyncSubscription(this ISubscriptionManager subscriptionManager, string subscriptionUniqueName, string subscriptionQuery)
        {
            return ValteMex.Orion.Core.Common.InformationService.SubscriptionManagerExtensions
                .AsObservable(subscriptionManager, Owner, subscriptionUniqueName, subscriptionQuery)
                .SubscribeOn(NewThreadScheduler.Default);
        }
    }
}
