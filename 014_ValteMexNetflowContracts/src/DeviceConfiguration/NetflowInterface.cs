/*
 * Describes one device interface for NetFlow by index, name and ingress/egress monitoring flags.
 * Equality and hashing deliberately leave out Name, so configurations are matched by index and
 * flags only.
 */
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.DeviceConfiguration
{
    [DataContract(Name = "NetflowInterface", Namespace = "http://schema.example/2009/07/NTA")]
    public class NetflowInterface
    {
        [DataMember(Order = 1, Name = "InterfaceIndex", IsRequired = true)]
        public int InterfaceIndex { get; set; }

        [DataMember(Order = 2, Name = "Name", IsRequired = true)]
        public string Name { get; set; }

        [DataMember(Order = 3, Name = "IngressEnabled", IsRequired = true)]
        public bool IngressEnabled { get; set; }

        [DataMember(Order = 4, Name = "EgressEnabled", IsRequired = true)]
        public bool EgressEnabled { get; set; }

        public NetflowInterface()
        {
        }

        public NetflowInterface(int interfaceIndex, string name, bool ingressEnabled, bool egressEnabled)
        {
            this.InterfaceIndex = interfaceIndex;
            this.Name = name;
            this.IngressEnabled = ingressEnabled;
            this.EgressEnabled = egressEnabled;
        }

        public override string ToString()
        {
            return string.Format("Index: {0}; Name: {1}; Ingress: {2}; Egress: {3};", InterfaceIndex, Name, IngressEnabled, EgressEnabled);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is NetflowInterface)) return false;
            NetflowInterface x = (NetflowInterface)obj;

            // Name is left out: index 3 named "Gi0/1" equals index 3 named "uplink" when both
            // flags agree.
            return InterfaceIndex == x.InterfaceIndex && IngressEnabled == x.IngressEnabled && EgressEnabled == x.EgressEnabled;
        }

        public override int GetHashCode()
        {
            // Combines the same three fields as Equals, with booleans hashing to 1 or 0. For
            // example, index 3 with ingress true and egress false gives ((3*43 ^ 1) * 43) ^ 0 =
            // (128 * 43) ^ 0 = 5504.
            return (InterfaceIndex.GetHashCode() * 43 ^ IngressEnabled.GetHashCode()) * 43 ^ EgressEnabled.GetHashCode();
        }
    }
}
