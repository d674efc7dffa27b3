/*
 * Abstract base for subscription providers. Derived classes must implement Subscribe, Unsubscribe
 * and UnsubscribeAll. The overloads that take SubscriptionOptions ignore the options and forward
 * to the simpler calls, and bulk subscription throws NotImplementedException unless overridden.
 * Disposal follows the standard pattern, with the base part only recording the disposed flag.
 */
using System;
using ValteMex.Orion.Core.Common.Interfaces;
using ValteMex.Orion.Swis.Contract.InformationService;
using ValteMex.InformationService.Contract2.PubSub;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public abstract class InformationServiceSubscriptionProviderBase
        : IDisposable, IInformationServiceSubscriptionProvider2
	{
        /// <summary>
        /// Set by Dispose(bool) so derived classes can check it before doing work.
        /// </summary>
        protected bool disposed = false;

		#region IDisposable members
		public void Dispose()
		{
			Dispose(true);
            // Keeps a finalizer declared in a derived class from running after explicit disposal.
            GC.SuppressFinalize(this);
		}
        #endregion
        #region IInformationServiceSubscriptionProvider members
        public abstract string Subscribe(string subscribeQuery, INotificationSubscriber notificationSubscriber);
        public abstract void Unsubscribe(string subscriptionUri);
        public abstract void UnsubscribeAll();
        #endregion
        #region IInformationServiceBulkSubscriptionProvider members
        public virtual string SubscribeBulk(string subscribeQuery, IBulkNotificationSubscriber notificationSubscriber)
        {
            throw new NotImplementedException("This method must be implemented in derived class");
        }
        #endregion
        #region IInformationServiceSubscriptionProvider2 members
        public virtual string Subscribe(string query, INotificationSubscriber subscriber, SubscriptionOptions options)
        {
            // The options argument is dropped here, so subclasses that honour options must
            // override this overload.
            return this.Subscribe(query, subscriber);
        }
        public virtual string SubscribeBulk(string query, IBulkNotificationSubscriber subscriber, SubscriptionOptions options)
        {
            return SubscribeBulk(query, subscriber);
        }
        #endregion

		protected virtual void Dispose(bool disposing)
		{
			// Overrides that do not call this base version leave disposed false.
			disposed = true;
		}
	}
}
