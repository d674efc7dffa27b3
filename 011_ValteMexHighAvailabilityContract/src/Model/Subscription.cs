/*
 * Holds the data-contract fields of a subscription: an endpoint address, a binding string, an
 * optional TTL and a reliable-delivery flag, all settable and serialized as DataMembers.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Subscription")]
    [Serializable]
    public class Subscription
    {
        [DataMember]
        public string EndpointAddress { get; set; }

        [DataMember]
        public string Binding { get; set; }

        [DataMember]
        public int? TTL { get; set; }

        [DataMember]
        public bool ReliableDelivery { get; set; }
    }
}
