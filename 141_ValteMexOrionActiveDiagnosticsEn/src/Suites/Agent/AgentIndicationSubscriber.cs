/*
 * Subscribes to change notifications for agent entities through a subscription manager, passes
 * matching notifications on to handlers of its Indication event, and can publish agent-modified
 * indications of its own. StartListening has to run before notifications arrive, because
 * OnNotificationAsync reads the stored subscription to filter them by id. SendIndication wraps an
 * agent id and caller-supplied state in a private notification type that stamps id, time and
 * sequence data when its properties are read. Disposing unsubscribes the stored subscription once
 * and then clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.Swis.PubSub;
using ValteMex.Orion.Swis.PubSub.Publisher;
using InformationService = ValteMex.Orion.Swis.PubSub.InformationService;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent
{
    internal class AgentIndicationSubscriber : ISubscriber, IDisposable
    {
        private static readonly Log Log = new Log();

        private readonly ISubscriptionManager _subscriptionManager;
        private ISubscription _subscriptionId;

        private const string InstanceType = "Orion.AgentManagement.Agent";
        private const string SubscriptionQuery = "SUBSCRIBE CHANGES TO Orion.AgentManagement.Agent";

        public event IndicationEventHandler Indication;

        /// <summary>
        /// Uses the shared subscription manager instance from the information service; the other
        /// constructor lets a different manager be passed in.
        /// </summary>
        public AgentIndicationSubscriber() : this(InformationService::SubscriptionManager.Instance)
        {}

        public AgentIndicationSubscriber(ISubscriptionManager subscriptionManager)
        {
            _subscriptionManager = subscriptionManager;
        }

        public void StartListening()
        {
            try
            {
                var subscriberConfiguration = new SubscriberConfiguration
                {
                    SubscriptionQuery = SubscriptionQuery
                };
                // The id is built from "Core" and this class's full type name, so every instance
                // of the class subscribes under the same id.
                var subId = new SubscriptionId("Core", typeof(AgentIndicationSubscriber).FullName);
                _subscriptionId = _subscriptionManager.Subscribe(subId, this, subscriberConfiguration);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Unable to start listening {0}", e);
                // When Subscribe throws, the failure is logged and rethrown, and _subscriptionId
                // keeps its previous value.
                throw;
            }
        }

        public Task OnNotificationAsync(Notification notification)
        {
            // Notifications for other subscriptions are dropped by comparing ids. The returned
            // task is always already completed, because the work runs synchronously.
            if (!_subscriptionId.Id.Equals(notification.SubscriptionId))
            {
                return Task.CompletedTask;
            }

            try
            {
                Indication?.Invoke(this, new IndicationEventArgs
                {
                    IndicationType = notification.IndicationType,
                    Properties = notification.IndicationProperties,
                });
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Unable to process indication. {0}", e);
                // Exceptions thrown by event handlers are logged and then rethrown to the caller.
                throw;
            }

            return Task.CompletedTask;
        }

        public void SendIndication(int agentId, object state)
        {
            // Publishes, through the shared publisher client, a Modified indication for the agent
            // instance type carrying the given agent id and state.
            PublisherClient.Instance.Publish(new AgentIndication(IndicationType.Modified, InstanceType, agentId, state));
        }

        private class AgentIndication : INotification
        {
            /// <summary>
            /// Shared by all AgentIndication instances. It starts at 1 and goes back to 1 after
            /// reaching long.MaxValue, so stamped values stay positive.
            /// </summary>
            private static long _sequence = 1;
            private readonly IDictionary<string, object> _indicationProperties;

            public AgentIndication(IndicationType indicationType, string instanceType, int agentId, object state)
            {
                IndicationType = IndicationHelper.GetIndicationType(indicationType);
                SourceInstanceProperties = new Dictionary<string, object>
                {
                    {"InstanceType", instanceType},
                    {"AgentID", agentId},
                };
                _indicationProperties = new Dictionary<string, object>
                {
                    {"State", state},
                };
            }

            public string IndicationType { get; }

            public IDictionary<string, object> IndicationProperties
            {
                // Each read adds a fresh guid, the current UTC time and the current sequence
                // number to the properties, then advances the shared counter.
                get
                {
                    _indicationProperties.Add("IndicationId", Guid.NewGuid());
                    _indicationProperties.Add("IndicationTime", DateTime.UtcNow);
                    _indicationProperties.Add("SequenceNumber", _sequence);

                    // Example: when _sequence is long.MaxValue, that value is stamped and the
                    // counter resets to 1 instead of overflowing.
                    if (_sequence == long.MaxValue)
                    {
                        _sequence = 1;
                    }
                    else
                    {
                        _sequence++;
                    }

                    return _indicationProperties;
                }
            }

            public IDictionary<string, object> SourceInstanceProperties { get; }
        }

        /// <summary>
        /// Errors are logged and not rethrown, so disposal goes on even when unsubscribing fails.
        /// </summary>
        public void Unsubscribe(SubscriptionId subId)
        {
            try
            {
                _subscriptionManager.Unsubscribe(subId);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Error unsubscribing subscription '{0}'. {1}", subId, e);
            }
        }

        public delegate void IndicationEventHandler(object sender, IndicationEventArgs e);

        public class IndicationEventArgs : EventArgs
        {
            public string IndicationType;
            public IDictionary<string, object> Properties;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path unsubscribes; the finalizer path (disposing false) leaves the
        /// subscription alone. Setting the field to null makes later Dispose calls do nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_subscriptionId != null)
                {
                    Unsubscribe(_subscriptionId.Id);
                    _subscriptionId = null;
                }
            }
        }

        ~AgentIndicationSubscriber()
        {
            Dispose(false);
        }
    }
}
