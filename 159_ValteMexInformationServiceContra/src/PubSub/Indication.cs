using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2.PubSub
{
    /// <summary>
    /// One notification the service delivers to a subscriber: the subscription it answers, the
    /// indication type (e.g. "System.InstanceCreated"), the indication's own properties and the
    /// properties of the instance it is about.
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice")]
    public class Indication
    {
        [DataMember]
        public string SubscriptionId { get; set; }

        [DataMember]
        public string IndicationType { get; set; }

        [DataMember]
        public PropertyBag IndicationProperties { get; set; }

        [DataMember]
        public PropertyBag SourceInstanceProperties { get; set; }
    }
}
