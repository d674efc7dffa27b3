/*
 * Client proxy for a persistent publish/subscribe notification service, built on SwisProxyBase
 * over IPersistentNotificationServiceChannel. Every operation follows one pattern: if InfoService
 * is null it calls Open first, then forwards the call with its arguments unchanged. If the service
 * returns an InfoServiceFaultContract fault, the operation logs the fault message with the key
 * argument and rethrows it. Callers therefore need no explicit Open before the first call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ValteMex.Logging;

namespace ValteMex.InformationService.Contract2.PubSub
{
    public class PubSubConsumerProxy : SwisProxyBase<IPersistentNotificationServiceChannel>,
        IPersistentNotificationService
    {
        /// <summary>
        /// A single static logger is shared by every proxy instance, so all their fault logs go to
        /// one place.
        /// </summary>
        private static readonly Log _log = new Log();

        /// <summary>
        /// Each constructor only passes its endpoint configuration, address, binding or credentials
        /// to the base proxy; this class adds no construction logic.
        /// </summary>
        public PubSubConsumerProxy(string endpointConfiguration)
            : base(endpointConfiguration)
        {
        }

        public PubSubConsumerProxy(string endpointConfiguration, ServiceCredentials credentials)
            : base(endpointConfiguration, credentials)
        {
        }

        public PubSubConsumerProxy(string endpointConfiguration, string remoteAddress)
            : base(endpointConfiguration, remoteAddress)
        {
        }

        public PubSubConsumerProxy(string endpointConfiguration, string remoteAddress, ServiceCredentials credentials)
            : base(endpointConfiguration, remoteAddress, credentials)
        {
        }

        public PubSubConsumerProxy(Uri address)
            : base(address)
        {
        }

        public PubSubConsumerProxy(Uri address, Binding binding, ServiceCredentials credentials)
            : base(address, binding, credentials)
        {
        }

        public PubSubConsumerProxy(EndpointAddress address, Binding binding, ServiceCredentials credentials)
            : base(address, binding, credentials)
        {
        }

        public string Subscribe(string query, string subscriberEndpoint, string description, string[] tags)
        {
            try
            {
                // Lazy open. Only FaultException<InfoServiceFaultContract> is caught below, so any
                // other exception from Open or from the call passes through unlogged.
                if (InfoService == null)
                    Open();

                return InfoService.Subscribe(query, subscriberEndpoint, description, tags);
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                // The query text is appended so the log shows which subscription query the service
                // rejected.
                _log.Error("Error executing Subscribe: " + ex.Detail.Message + Environment.NewLine + query);
                // A bare throw rethrows the original fault with its stack trace, so callers still
                // receive the typed fault detail.
                throw;
            }
        }

        public void Unsubscribe(string subscriptionId)
        {
            try
            {
                if (InfoService == null)
                    Open();

                InfoService.Unsubscribe(subscriptionId);
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                // The subscription id is logged so the failing unsubscribe can be traced to its
                // subscription.
                _log.Error("Error executing Unsubscribe: " + ex.Detail.Message + Environment.NewLine + subscriptionId);
                throw;
            }
        }

        public List<Subscription> GetSubscriptions()
        {
            try
            {
                if (InfoService == null)
                    Open();

                return InfoService.GetSubscriptions();
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                // This operation takes no arguments, so only the fault message is logged.
                _log.Error("Error executing GetSubscriptions: " + ex.Detail.Message);
                throw;
            }
        }

        public List<Subscription> GetSubscriptionsByDescription(string description, bool exactMatch)
        {
            try
            {
                if (InfoService == null)
                    Open();

                return InfoService.GetSubscriptionsByDescription(description, exactMatch);
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                // The description is logged, but exactMatch is not.
                _log.Error("Error executing GetSubscriptionsByDescription: " + ex.Detail.Message +
                           Environment.NewLine + description);
                throw;
            }
        }

        public List<Subscription> GetSubscriptionsByTag(string tag)
        {
            try
            {
                if (InfoService == null)
                    Open();

                return InfoService.GetSubscriptionsByTag(tag);
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                // The tag is appended so the failing lookup can be identified.
                _log.Error("Error executing GetSubscriptionsByTag: " + ex.Detail.Message +
                           Environment.NewLine + tag);
                throw;
            }
        }
    }
}
