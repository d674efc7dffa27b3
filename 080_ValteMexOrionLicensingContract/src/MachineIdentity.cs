/*
 * Identifies a machine by numeric server id and host name; ToString prints both in brackets,
 * showing a null host name as empty.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "MachineIdentity", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class MachineIdentity
    {
		[DataMember]
		public int OrionServerId { get; set; }

        [DataMember]
        public string HostName { get; set; }

		public override string ToString()
		{
			return string.Format("[OrionServerId: {0}, HostName: {1}]", OrionServerId, HostName);
		}
    }
}
