/*
 * Serializable machine identity made of an Orion server id and a host name. ToString formats it as
 * "[OrionServerId: 3, HostName: web01]", leaving the text after the colon empty when HostName is
 * null.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.LocalLeases
{
    [DataContract(Name = nameof(MachineIdentity), Namespace = "http://schemas.vendor.example/2016/Orion/Licensing")]
    public class MachineIdentity
    {
        [DataMember]
        public int OrionServerId { get; set; }

        [DataMember]
        public string HostName { get; set; }

        public override string ToString()
        {
            return $"[{nameof(OrionServerId)}: {OrionServerId}, {nameof(HostName)}: {HostName}]";
        }
    }
}
