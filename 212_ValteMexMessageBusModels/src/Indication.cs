using System;

namespace ValteMex.MessageBus.Models
{
    /// <summary>
    /// An indication as carried on the message bus: the subscription it is for (empty when
    /// published for every subscriber), its type, its own properties and those of the instance
    /// it is about.
    /// </summary>
    public class Indication
    {
        public Guid SubscriptionId { get; set; }

        public string IndicationType { get; set; }

        public PropertyBag IndicationProperties { get; set; }

        public PropertyBag SourceInstanceProperties { get; set; }
    }
}
