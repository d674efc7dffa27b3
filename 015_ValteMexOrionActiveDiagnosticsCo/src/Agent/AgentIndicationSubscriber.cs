/*
 * Subscribes to change notifications for Orion agent instances through a subscription manager and
 * raises each matching notification as an Indication event. It also publishes detection-completed
 * indications for a given agent. StartListening must run before notifications arrive, because the
 * handler compares each notification against the subscription it stored. Disposing unsubscribes
 * that stored subscription once and then clears it. The nested indication type builds the source
 * and indication property bags, stamping every read of the indication properties with a fresh id,
 * time and sequence number.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.Swis.PubSub;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Agent
{
    internal class AgentIndicationSubscriber : ISubscriber, IDisposable
    {
        private static readonly Log Log = new Log();
        
        private readonly ISubscriptionManager _subscriptionManager;

        private ISubscription _subscriptionId;

        public class IndicationEventArgs : EventArgs
        {
            public string IndicationType;
            public IDictionary<string, object> Properties;
        }
        public delegate void IndicationEventHandler(object sender, IndicationEventArgs e);
        public event IndicationEventHandler Indication;

        private const string InstanceType = "Orion.AgentManagement.Agent";
        private const string SubscriptionQuery = "SUBSCRIBE CHANGES TO Orion.AgentManagement.Agent";
        
        /// <summary>
        /// The parameterless constructor uses the shared subscription manager instance; the other
        /// constructor lets a different manager be supplied.
        /// </summary>
        public AgentIndicationSubscriber() : this(Swis.PubSub.InformationService.SubscriptionManager.Instance)
        {
        }

        public AgentIndicationSubscriber(ISubscriptionManager subscriptionManager)
        {
            _subscriptionManager = subscriptionManager;
        }

        public void StartListening()
        {
            try
            {
                var configuration = new SubscriberConfiguration
                {
                    SubscriptionQuery = SubscriptionQuery
                };
                // The subscription identity is built from "Core" and this class's full name, so
                // every instance subscribes under the same id.
                var subscriptionId = new SubscriptionId("Core", typeof(AgentIndicationSubscriber).FullName);

                _subscriptionId = _subscriptionManager.Subscribe(subscriptionId, this, configuration);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Unable to start listening {0}", ex);
                // The exception is logged and rethrown, so callers still see the failure and
                // _subscriptionId keeps its previous value.
                throw;
            }
        }

        public Task OnNotificationAsync(Notification notification)
        {
            // Notifications whose subscription id differs from the stored one are dropped without
            // raising the event.
            if (!_subscriptionId.Id.Equals(notification.SubscriptionId))
            {
                return Task.CompletedTask;
            }

            try
            {
                // Handlers run synchronously here. Their exceptions are logged and rethrown from
                // this method rather than returned as a faulted task.
                Indication?.Invoke(this, new IndicationEventArgs
                {
                    IndicationType = notification.IndicationType,
                    Properties = notification.IndicationProperties
                });
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Unable to process indication. {0}", ex);
                throw;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Publishes a DetectionCompleted indication for the agent, with its state under the
        /// "State" key. This works whether or not StartListening was called.
        /// </summary>
        public void SendIndication(int agentId, object state)
        {
            var properties = new PropertyBag
            {
                { "State", state }
            };

            IndicationPublisher
                .CreateV3()
                .ReportIndication(new AgentIndication(IndicationType.DetectionCompleted, InstanceType, agentId, properties));
        }

        public void Unsubscribe(SubscriptionId subId)
        {
            try
            {
                _subscriptionManager.Unsubscribe(subId);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so Dispose still clears the stored subscription even
                // if the manager throws.
                Log.ErrorFormat("Error unsubscribing subscription '{0}'. {1}", subId, ex);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected void Dispose(bool disposing)
        {
            // Only the explicit Dispose path unsubscribes, since the finalizer passes false.
            // Clearing the field makes a second Dispose call do nothing.
            if (disposing && _subscriptionId != null)
            {
                Unsubscribe(_subscriptionId.Id);
                _subscriptionId = null;
            }
        }

        ~AgentIndicationSubscriber()
        {
            Dispose(false);
        }

        private class AgentIndication : IIndication
        {
            private readonly IDictionary<string, object> sourceInstanceProperties;
            private readonly IDictionary<string, object> indicationProperties;
            /// <summary>
            /// Static, so one counter is shared by all indications this class creates.
            /// </summary>
            private static long _sequence = 1;

            public string IndicationType { get; }

            public AgentIndication(IndicationType indicationType, string instanceType, int agentId, PropertyBag indicationProperties)
            {
                IndicationType = IndicationHelper.GetIndicationType(indicationType);
                sourceInstanceProperties = new PropertyBag
                {
                    { "InstanceType", instanceType },
                    { "AgentID", agentId }
                };
                this.indicationProperties = indicationProperties;
            }
            public PropertyBag GetIndicationProperties()
            {
                // Working on a copy keeps the stored dictionary unchanged, so repeated calls do
                // not hit duplicate-key errors from Add.
                var bag = ConvertToBag(indicationProperties);

                bag.Add("IndicationId", Guid.NewGuid());
                bag.Add("IndicationTime", DateTime.UtcNow);
                bag.Add("SequenceNumber", _sequence);

                // After long.MaxValue the counter wraps to 1, so numbers run 1, 2, …,
                // long.MaxValue, 1 again and never reach zero or go negative.
                if (_sequence == long.MaxValue)
                {
                    _sequence = 1;
                }
                else
                {
                    _sequence++;
                }
                return bag;
            }

            public PropertyBag GetSourceInstanceProperties()
            {
                return ConvertToBag(sourceInstanceProperties);
            }

            /// <summary>
            /// Builds a new bag by indexer assignment, so the caller gets a separate object it can
            /// add keys to.
            /// </summary>
            private PropertyBag ConvertToBag(IDictionary<string, object> properties)
            {
                var bag = new PropertyBag();
                if (sourceInstanceProperties != null)
                {
                    foreach (var item in properties)
                    {
                        bag[item.Key] = item.Value;
                    }
                }
                return bag;
            }
        }
    }
}
