/*
 * WCF data contract with two poller counts; the explicit namespace fixes the serialized contract
 * name regardless of the C# namespace.
 */
using System.Runtime.Serialization;

namespace ValteMex.Administration.Common.WCF
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Administration.Contract.WCF")]
	public class ScalabilityEnginesCount
	{
		[DataMember]
		public int AdditionalPollersCount { get; set; }

		[DataMember]
		public int FreePollersCount { get; set; }
	}
}
