/*
 * Carries one notification: its indication type, its indication properties and the source
 * instance's properties, tagged with the SubscriptionId it belongs to. The three-argument
 * constructor passes a fixed default id to the four-argument one, which checks the arguments and
 * sets every property. Properties have no setters, so the values are fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.PubSub
{
    public class Notification : INotification
    {
        public SubscriptionId SubscriptionId { get; }

        public string IndicationType { get;  }

        public IDictionary<string, object> IndicationProperties { get; }

        public IDictionary<string, object> SourceInstanceProperties { get; }

        /// <summary>
        /// With no id given, the notification is tagged PubSub.Indication with Engine scope.
        /// </summary>
        public Notification(
            string indicationType,
            IDictionary<string, object> indicationProperties,
            IDictionary<string, object> sourceInstanceProperties)
            : this(
                new SubscriptionId("PubSub", "Indication", Scope.Engine),
                indicationType,
                indicationProperties,
                sourceInstanceProperties)
        {
        }

        public Notification(
            SubscriptionId subscriptionId,
            string indicationType,
            IDictionary<string, object> indicationProperties,
            IDictionary<string, object> sourceInstanceProperties)
        {
            // A type made only of spaces is rejected as well as null or empty;
            // sourceInstanceProperties is not checked, so it may be null.
            if (string.IsNullOrWhiteSpace(indicationType))
            {
                throw new ArgumentException("Null or empty value is not allowed.", nameof(indicationType));
            }
            // A null property map throws here, before any property is set.
            IndicationProperties = indicationProperties ?? throw new ArgumentNullException(nameof(indicationProperties));

            SubscriptionId = subscriptionId;
            IndicationType = indicationType;
            IndicationProperties = indicationProperties;
            SourceInstanceProperties = sourceInstanceProperties;
        }
    }
}
