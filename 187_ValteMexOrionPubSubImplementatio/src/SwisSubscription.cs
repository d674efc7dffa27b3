/*
 * Holds the fields of one System.Subscription record; TTL is in seconds and is stored only when
 * positive.
 */
namespace ValteMex.Orion.PubSub.Implementation
{
    public class SwisSubscription
    {
        public string EndpointAddress { get; set; }
        public string Query { get; set; }
        public string Binding { get; set; }
        public string DataFormat { get; set; }
        public string CredentialType { get; set; }
        public bool ReliableDelivery { get; set; }
        public int TTL { get; set; }
    }
}
