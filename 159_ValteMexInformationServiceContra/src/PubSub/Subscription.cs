using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2.PubSub
{
    /// <summary>
    /// A subscription as the service lists it: what Subscribe was given, under the id it returned.
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice/pubsub")]
    public class Subscription
    {
        [DataMember]
        public string SubscriptionId { get; set; }

        [DataMember]
        public string Query { get; set; }

        [DataMember]
        public string EndpointAddress { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string[] Tags { get; set; }
    }
}
