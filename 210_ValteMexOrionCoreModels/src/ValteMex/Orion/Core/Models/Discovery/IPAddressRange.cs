using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> A range of addresses to discover, first and last written out. </summary>
	[DataContract(Name = "IPAddressRange", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class IPAddressRange
	{
		[DataMember]
		public string RangeBegin { get; set; }

		[DataMember]
		public string RangeEnd { get; set; }
	}
}
